using UnityEngine;
using UnityEngine.EventSystems;

public class Touchable : MonoBehaviour
{
    public enum TipoInput { Screen, World }
    public enum TipoInputWorld { _2D, _3D }
    public enum SorgenteInput { Both, MouseOnly, TouchOnly }

    [Header("Impostazioni")]
    public TipoInput tipoInput = TipoInput.World;
    public TipoInputWorld tipoInputWorld = TipoInputWorld._3D;
    public SorgenteInput sorgenteInput = SorgenteInput.Both;

    [Tooltip("Può attraversare la UI? Default=no")]
    public bool passaAttraversoUI = false;

    [Tooltip("Quale dito prendere in considerazione?")]
    public int indiceTocco = 0;

    [Tooltip("Pulsanti del mouse permessi")]
    [Range(0, 2)]
    public int mousePulsante = 0;

    [Tooltip("Valori in percentuale dello schermo (es. 0.1)")]
    public float sogliaDrag = .01f;

    public float sogliaTapTempo = .26f;

    [Tooltip("Seleziona solo se TipoInput==World")]
    public LayerMask layerMask;

    public float sogliaSwipe, sogliaSwipeTempo;

    public float sogliaTempoDoppioTap = .26f;
    public float sogliaDistanzaDoppioTap = .1f;
    [Tooltip("Il doppio tap sovrascrive il tap singolo?")]
    public bool doppioTapEscludeSingleTap = false;

    [Header("World settings")]
    public float lunghezzaRaycast = 100;

    [Space(10)]
    [Header("Variabili in Output")]
    public Tocco tocco;

    [Header("DEBUG")]
    public bool DEBUG_ON;
    public bool inputPress;
    public bool inputKeep;
    public bool inputRelease;

    [Space(10)]
    [Header("Callback")]
    public EventoTocco onPress;
    public EventoTocco onKeep;
    public EventoTocco onRelease;
    public EventoTocco onBeginDrag;
    public EventoTocco onDrag;
    public EventoTocco onExit, onEnter, onTap, onDoubleTap, onFirstEnter;

    private float deltaTime;
    private Camera teleCamera;
    private Vector3 coordinate;
    private Transform trans;
    private bool isFirstEnter, premuto;
    private bool hasDragged;
    private bool doubleTapEligible;
    private EventSystem eventSystem;

    void Start()
    {
        tocco = new Tocco(indiceTocco);
        teleCamera = Camera.main;
        trans = transform;
        eventSystem = EventSystem.current;
    }

    void Update()
    {
        deltaTime = Time.deltaTime;

        inputKeep = false;
        inputPress = false;
        inputRelease = false;

        if (Input.touchCount > 0)
        {
            if (sorgenteInput != SorgenteInput.MouseOnly)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);

                    if (t.fingerId == indiceTocco)
                    {
                        inputPress = t.phase == TouchPhase.Began;
                        inputRelease = t.phase == TouchPhase.Ended;
                        inputKeep = (!inputPress && !inputRelease);
                        break;
                    }
                    else
                    {
                        inputPress = false; inputKeep = false; inputRelease = false;
                    }
                }
            }
        }
        else if (Input.GetMouseButton(mousePulsante) || Input.GetMouseButtonUp(mousePulsante) || Input.GetMouseButtonDown(mousePulsante))
        {
            if (sorgenteInput != SorgenteInput.TouchOnly)
            {
                inputPress = (Input.GetMouseButtonDown(mousePulsante));
                inputKeep = (Input.GetMouseButton(mousePulsante));
                inputRelease = (Input.GetMouseButtonUp(mousePulsante));
            }
        }

        if (inputPress || inputKeep || inputRelease)
        {
            if (tipoInput == TipoInput.World && tipoInputWorld == TipoInputWorld._3D)
            {
                Ray ray = teleCamera.ScreenPointToRay(GetPointerScreenPosition());
                if (passaAttraversoUI || !IsPointerOnUI())
                {
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, lunghezzaRaycast, layerMask) && hit.transform == trans)
                    {
                        if (!tocco.isOnGameObject)
                        {
                            OnEnter();
                        }
                        tocco.isOnGameObject = true;
                        tocco.posizioneWorld = hit.point;
                    }
                    else
                    {
                        if (tocco.isOnGameObject)
                        {
                            OnExit();
                        }
                        tocco.isOnGameObject = false;
                    }
                }
            }
            else if (passaAttraversoUI || !IsPointerOnUI())
            {
                // Screen input takes a touch anywhere on the screen; World 2D takes this object's 2D
                // collider under the pointer.
                Vector3 puntoMondo = GetPointerWorldPosition();
                Collider2D colpito2D = tipoInput == TipoInput.World ? Physics2D.OverlapPoint(puntoMondo, layerMask) : null;
                bool sopra = tipoInput == TipoInput.Screen || (colpito2D && colpito2D.transform == trans);
                if (sopra && !tocco.isOnGameObject)
                {
                    OnEnter();
                }
                if (!sopra && tocco.isOnGameObject)
                {
                    OnExit();
                }
                tocco.isOnGameObject = sopra;
                if (sopra && colpito2D)
                {
                    tocco.posizioneWorld = puntoMondo;
                }
            }

            coordinate = GetPointerNormalizedPosition();

            if (inputPress)
            {
                if (tocco.isOnGameObject)
                {
                    OnPress(coordinate);
                }
            }
            if (inputKeep)
            {
                OnKeep(coordinate);

                if (Vector3.Distance(tocco.posizione, tocco.posizioneIniziale) > sogliaDrag && premuto)
                {
                    if (!hasDragged)
                    {
                        OnBeginDrag();
                    }
                    if (tocco.delta != Vector3.zero)
                    {
                        OnDrag();
                    }
                }
            }

            if (inputRelease)
            {
                OnRelease(coordinate);
            }
        }
        else
        {
            if (tocco.isOnGameObject)
            {
                tocco.isOnGameObject = false;
            }
        }
    }

    bool CheckMouseInput()
    {
        return Input.mousePresent;
    }

    Vector3 GetPointerScreenPosition()
    {
        if (Input.touchCount > 0)
        {
            if (sorgenteInput != SorgenteInput.MouseOnly)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);
                    if (t.fingerId == indiceTocco)
                    {
                        return t.position;
                    }
                }
            }
            return Vector3.zero;
        }
        else if (Input.GetMouseButton(mousePulsante) || Input.GetMouseButtonUp(mousePulsante) || Input.GetMouseButtonDown(mousePulsante))
        {
            if (sorgenteInput != SorgenteInput.TouchOnly)
            {
                return Input.mousePosition;
            }
        }

        return Vector3.zero;
    }

    Vector3 GetPointerNormalizedPosition()
    {
        Vector3 vec = teleCamera.ScreenToViewportPoint(GetPointerScreenPosition());
        vec.x = Mathf.Clamp(vec.x, 0, 1);
        vec.y = Mathf.Clamp(vec.y, 0, 1);
        return vec;
    }

    Vector3 GetPointerWorldPosition()
    {
        return teleCamera.ScreenToWorldPoint(GetPointerScreenPosition());
    }

    void OnPress(Vector3 pos)
    {
        if (DEBUG_ON)
        {
            ClearConsole();
        }

        DebugPrint("Press");

        tocco.tempoTocco = 0;

        tocco.posizione = pos;
        tocco.posizioneIniziale = pos;

        tocco.oldPosizione = tocco.posizione;

        tocco.tempoInizioTocco = Time.unscaledTime;

        if (tocco.isOnGameObject)
        {
            premuto = true;
            onPress.Invoke(tocco);
        }
    }

    void OnKeep(Vector3 pos)
    {
        DebugPrint("Keep");

        tocco.posizione = pos;
        tocco.delta = tocco.posizione - tocco.oldPosizione;
        tocco.oldPosizione = tocco.posizione;
        if (tipoInput == TipoInput.World)
        {
            tocco.deltaWorld = tocco.posizioneWorld - tocco.oldPosizioneWorld;
            tocco.oldPosizioneWorld = tocco.posizioneWorld;
        }

        tocco.tempoTocco += deltaTime;

        onKeep.Invoke(tocco);
    }

    void OnRelease(Vector3 pos)
    {
        isFirstEnter = false;
        inputKeep = false;

        DebugPrint("Release");

        tocco.posizioneFinale = pos;

        if (premuto && !hasDragged && tocco.tempoTocco < sogliaTapTempo)
        {
            OnTap();
        }

        tocco.tempoFineTocco = Time.unscaledTime;

        tocco.tempoTocco = 0;

        premuto = false;
        hasDragged = false;

        tocco.posizioneFinalePreviousTocco = tocco.posizioneFinale;

        onRelease.Invoke(tocco);
    }

    void OnTap()
    {
        if (!doubleTapEligible)
        {
            DebugPrint("Tap");
            doubleTapEligible = true;
            onTap.Invoke(tocco);
        }
        else
        {
            if (Vector3.Distance(tocco.posizione, tocco.posizioneFinalePreviousTocco) < sogliaDistanzaDoppioTap
                && tocco.tempoInizioTocco - tocco.tempoFineTocco < sogliaTempoDoppioTap)
            {
                if (doppioTapEscludeSingleTap)
                { OnDoubleTap(); }
                else
                {
                    DebugPrint("Tap");
                    onTap.Invoke(tocco);
                    OnDoubleTap();
                }
            }
            else
            {
                DebugPrint("Tap");
                doubleTapEligible = true;
                onTap.Invoke(tocco);
            }
        }
    }

    void OnDoubleTap()
    {
        DebugPrint("DoubleTap");
        onDoubleTap.Invoke(tocco);
        doubleTapEligible = false;
    }

    void OnBeginDrag()
    {
        DebugPrint("BeginDrag");
        hasDragged = true;
        onBeginDrag.Invoke(tocco);
    }

    void OnDrag()
    {
        DebugPrint("Drag");
        onDrag.Invoke(tocco);
    }

    void OnEnter()
    {
        DebugPrint("Enter");
        if (!isFirstEnter)
        {
            OnFirstEnter();
        }
        onEnter.Invoke(tocco);
    }

    void OnExit()
    {
        DebugPrint("Exit");
        onExit.Invoke(tocco);
    }

    void OnFirstEnter()
    {
        DebugPrint("FirstEnter");
        onFirstEnter.Invoke(tocco);
        isFirstEnter = true;
    }


    bool IsPointerOnUI()
    {
        if (!eventSystem)
        {
            return false;
        }

        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if ((sorgenteInput != SorgenteInput.MouseOnly))
                {
                    if (Input.GetTouch(i).fingerId == indiceTocco)
                    {
                        return eventSystem.IsPointerOverGameObject(indiceTocco);
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        else if (Input.GetMouseButton(mousePulsante) || Input.GetMouseButtonUp(mousePulsante) || Input.GetMouseButtonDown(mousePulsante))
        {
            if (sorgenteInput != SorgenteInput.TouchOnly)
            {
                return eventSystem.IsPointerOverGameObject(-mousePulsante - 1);
            }
        }

        return false;
    }

    void DebugPrint(object mess)
    {
        if (DEBUG_ON)
        {
            Debug.Log(mess);
        }
    }

    void ClearConsole()
    {
#if UNITY_EDITOR
        var assembly = System.Reflection.Assembly.GetAssembly(typeof(UnityEditor.Editor));
        var type = assembly.GetType("UnityEditor.LogEntries");
        var method = type.GetMethod("Clear");
        method.Invoke(new object(), null);
#endif
    }

}
