/*
 * Scrubs stateName on layer 0 by orientation. Each frame, cv in the container's local space is
 * dotted with targVec in the target's local space, and 0.5 + dot × coeff, clamped to 0–1, becomes
 * the normalized time, so a dot of 0 plays the midpoint.
 */
using UnityEngine;

public class AnimatorPlayByRotation : MonoBehaviour {

    public Transform container;
    public Transform target;
    public Vector3 cv = new Vector3(0f,1f,0f);
    public Vector3 targVec = new Vector3(1f,0f,0f);
    public float coeff;

    public string stateName;
    public Animator anim;

    int stateHash;

    void Awake(){
        stateHash = Animator.StringToHash(stateName);
    }

    void Update(){
        var dot = Vector3.Dot(container.InverseTransformVector(cv),target.InverseTransformVector(targVec));
        anim.Play(stateHash,0,Mathf.Clamp01(0.5f+dot*coeff));
    }

}
