/*
 * Each frame, in edit mode too, sets this transform's local Y rotation to minus the parent's,
 * which cancels the parent's spin.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillboardFeedTheKing:MonoBehaviour {
    public Transform trans;

    public Transform parent;

    void Update()
    {
        trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, -parent.localEulerAngles.y, trans.localEulerAngles.z);
    }

    private void Reset()
    {
        trans = GetComponent<Transform>();
    }
}
