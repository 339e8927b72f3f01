using UnityEngine;
using UnityEngine.UI;

public class Traduzione : MonoBehaviour
{
	public string nomeStringa;

    void Start()
    {
        if(GetComponent<Text>()!=null)
        {
        	Text scrittaNaMesh = GetComponent<Text>();
        	PacchettoTraduzione pacTrad = TraduzioniManager.instance.GetTraduzione(nomeStringa);

        	scrittaNaMesh.text = pacTrad.traduzione;
        	// A resize of zero means no override: the text keeps its own font size.
        	if(pacTrad.resize!=0)
        	{
        		// With best fit on, the max size must also be raised, or the new size would be
        		// capped.
        		if(scrittaNaMesh.resizeTextForBestFit)
        		{
        			scrittaNaMesh.resizeTextMaxSize = pacTrad.resize;		
        		}  
        		scrittaNaMesh.fontSize = pacTrad.resize;       				
        	}
        }
    }
}
