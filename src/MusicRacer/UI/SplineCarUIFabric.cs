/*
 * Module factory for spline cars: given a SplineCar model, it instantiates the SplineCarUIModule
 * prefab and hands it the car. Any other model type yields null.
 */
using UnityEngine;
using MusicRacer.UI.Modules.SplineCarModules;
using MusicRacer.Characters;

namespace MusicRacer.UI
{
    public class SplineCarUIFabric : UIModulesFabricBase
    {
        [SerializeField]
        SplineCarUIModule splineCarUIModule_prefab;

        public override UIModuleBase CreateModule(object model, params object[] args)
        {
            // The exact type comparison rejects subclasses of SplineCar, and a null model throws
            // at GetType.
            if (model.GetType() == typeof(SplineCar))
            {
                var splineCarUI = Instantiate(splineCarUIModule_prefab);
                splineCarUI.SplineCarObj = (SplineCar)model;

                return splineCarUI;
            }
            else
            {
                return null;
            }
        }
    }
}
