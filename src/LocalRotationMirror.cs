/*
 * Each frame faces target's forward, using as up the target's up reflected across the mirror's
 * right axis and negated.
 */
using UnityEngine;

public class LocalRotationMirror : MonoBehaviour {

    public Transform mirror;
    public Transform target;

    void Update(){
        var up = -Vector3.Reflect(target.up,mirror.right);
        transform.rotation = Quaternion.LookRotation(target.forward,up);
    }

}
