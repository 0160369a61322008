/*
 * Each frame places coordsGo at target's PosInCoords plus offset, working in coordinate positions
 * rather than scene transforms.
 */
using UnityEngine;
using UnityEngine.UI;
using MusicRacer;

using MathUtilsUnity;

public class HardFollowCoords : MonoBehaviour {

    public CoordinatesAnchor.CoordsTr coordsGo;
    public CoordinatesAnchor.CoordsTr target;
    public Vector3d offset;


    void Update(){
        coordsGo.PosInCoords = target.PosInCoords+offset;
    }

}
