/*
 * Sets each Text, TMP_Text and TextMesh on this object to an Italian or English string typed in
 * the Inspector, with an optional font size. Start caches whichever of these components exist,
 * takes the language from Controller.instance when there is one, then calls Traduci. Traduci can
 * also be run from the component's context menu. A missing component stays null and is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

//per traduzione di TM Pro
using TMPro;

public class Traduzione_UI : MonoBehaviour
{
    [TextArea]
   public string ENG;
   public int resizeENG;
   [TextArea]
   public string ITA;
   public int resizeITA;

    TMP_Text scrittaTMP;
    Text scritta;
    TextMesh scrittaTextMesh;


    /// <summary>
    /// Start replaces this with Controller.instance.lingua when that exists, so the Inspector value
    /// counts only without one.
    /// </summary>
    public SystemLanguage lingua = SystemLanguage.Italian;


    void Start()
    {
        if(GetComponent<Text>())
        scritta = GetComponent<Text>();

        if(GetComponent<TMP_Text>())
        scrittaTMP = GetComponent<TMP_Text>();

        if(GetComponent<TextMesh>())
        scrittaTextMesh = GetComponent<TextMesh>();

      if (Controller.instance)
        {
            lingua = Controller.instance.lingua;
        }

        
        Traduci();
    }

    [ContextMenu("Traduci")]

    public void Traduci()
    {
        switch (lingua)
        {
            case SystemLanguage.English:
            // Every language except Italian lands here, so SystemLanguage.French, for example,
            // shows ENG.
            default:

            if (scritta)
            {
                scritta.text = ENG;
                // A size of zero keeps the component's current font size.
                if (resizeENG != 0)
                {
                    scritta.fontSize = resizeENG;

                }
            }
            if (scrittaTMP)
            {
                scrittaTMP.text = ENG;
                if (resizeENG != 0)
                {
                    scrittaTMP.fontSize = resizeENG;

                }
            }
            if (scrittaTextMesh)
            {
                scrittaTextMesh.text = ENG;
                if (resizeENG != 0)
                {
                    scrittaTextMesh.fontSize = resizeENG;

                }
            }
            break;

            case SystemLanguage.Italian:

            if (scritta)
            {
                scritta.text = ITA;
                if (resizeITA != 0)
                {
                    scritta.fontSize = resizeITA;

                }
            }
            if (scrittaTMP)
            {
                scrittaTMP.text = ITA;
                if (resizeITA != 0)
                {
                    scrittaTMP.fontSize = resizeITA;

                }
            }
            if (scrittaTextMesh)
            {
                scrittaTextMesh.text = ITA;
                if (resizeITA != 0)
                {
                    scrittaTextMesh.fontSize = resizeITA;

                }
            }
            break;

        }        
    }

}
