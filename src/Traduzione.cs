/*
 * On start, shows the TraduzioniManager entry named nomeStringa in this object's Text, replacing
 * the font size when the entry's size is nonzero.
 */
using UnityEngine;
using UnityEngine.UI;

public class Traduzione : MonoBehaviour
{
	public string nomeStringa;

    void Start()
    {
        if(GetComponent<Text>()!=null)
        {
        	Text scritta = GetComponent<Text>();
        	PacchettoTraduzione pacTrad = TraduzioniManager.instance.GetTraduzione(nomeStringa);

        	scritta.text = pacTrad.traduzione;
        	if(pacTrad.resize!=0)
        	{
        		// With best fit on, the size also caps the auto-fit maximum.
        		if(scritta.resizeTextForBestFit)
        		{
        			scritta.resizeTextMaxSize = pacTrad.resize;		
        		}  
        		scritta.fontSize = pacTrad.resize;       				
        	}
        }
    }
}
