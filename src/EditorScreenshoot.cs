/*
 * Keeps a fixed screenshot file path and a scale of 1 as private statics.
 */
using UnityEngine;

public class EditorScreenshoot
{
	private static string percorso = "C:/Users/Developer/Desktop/Screenshot.png";
	private static int scala = 1;
}
