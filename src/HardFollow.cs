/*
 * Snaps to the target's position every frame, in LateUpdate when UseLateUpdate is set so it runs
 * after all Update moves; a null target is skipped.
 */
using UnityEngine;

public class HardFollow : MonoBehaviour {

    public Transform target;
    public bool UseLateUpdate;

    void Update(){
        if(!UseLateUpdate)
        if(target != null){
            transform.position = target.position;            
        }
    }

    void LateUpdate(){
        if(UseLateUpdate)
        if(target != null){
            transform.position = target.position;            
        }
    }

}
