using UnityEngine;using System.Collections;public class Offset:MonoBehaviour{void Start(){}void Update(){}}
