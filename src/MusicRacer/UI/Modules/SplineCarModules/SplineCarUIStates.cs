/*
 * Camera states for the car's UI module, run by a StateMachine through Enter and UpdateState.
 * Intro flies the virtual camera from a far point onto the car over IntroLen seconds, then
 * switches the owner to Cinematic in Cinematic mode and to Playing otherwise. Playing keeps the
 * module on the car, aligns it and the virtual camera with the spline at the current track time,
 * and shakes the camera with the music's spectrum energy. Cinematic keeps the module on the car
 * with a fixed rotation from EulerAngles and hands over to the empty Outro state once the judge
 * reports the outro.
 */
using UnityEngine;
using MusicRacer.LevelModules;
using MusicRacer.Logic;
using Cinemachine;

namespace MusicRacer.UI.Modules.SplineCarModules
{
    public class Playing : StateMachines.IState
    {
        public StateMachines.StateMachine Owner { get; set; }

        public SplineCarUIModule Module { get; set; }


        private Vector3 vcamLP_0;

        private float spectrumEnergy;

        private float noiseAmplCoeff;

        private Quaternion startRot;

        private CinemachineBasicMultiChannelPerlin noise;

        public Playing(SplineCarUIModule module)
        {
            Module = module;
        }

        public void Enter()
        {
            Module.OrbitalCameraUI.gameObject.SetActive(false);
            vcamLP_0 = Module.VirtualCamera.transform.localPosition;
            startRot = Module.VirtualCamera.transform.rotation;
            // The shake coefficient is read from preferences on each entry, so a changed setting
            // applies the next time this state is entered.
            noiseAmplCoeff = GetNoiseAmplCoeff();
            // Cached here because SetNoise writes to it every frame.
            noise = Module.VirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            Module.CanRotate = true;
        }

        public int Exit()
        {
            return 0;
        }

        public void UpdateState()
        {
            // Nothing moves until the module has a camera.
            if (Module.Cam != null)
            {
                MoveModule();
                SetNoise();
            }
        }

        private void MoveModule()
        {
            var car = Module.SplineCarObj;

            Module.transform.position = car.modelContainer.position;

            var carPos = car.CoordsGoComponent.PosInCoords;

            var t_sec = Module.SplineCarObj.audioPlayer.Time_sec_smooth;
            var len_sec = Module.SplineCarObj.audioPlayer.Length_sec;
            var spline = Module.SplineCarObj.SplineBuilder;

            if (Module.CanRotate == true)
            {
                RotateModule(t_sec, spline, len_sec, car);
                RotateVirtualCam(t_sec, spline, len_sec, car);
            }
        }

        private void RotateModule(double t_sec, ISplineBuilder splineBuilder, float len_sec, Characters.SplineCar car)
        {
            // Track time plus an offset, as a fraction of the track length, is the spline
            // parameter; e.g. 30 s with TimeOffset 0.5 on a 120 s track gives t = 30.5 / 120 ≈
            // 0.254.
            double t = (t_sec + Module.TimeOffset) / len_sec;

            Vector3 normalDir = (Vector3)splineBuilder.GetNormal(t);
            Vector3 biTangantDir = (Vector3)splineBuilder.GetBitangent(t);

            // Forward follows the spline's bitangent and up follows its normal.
            Quaternion targRot = Quaternion.LookRotation(biTangantDir, normalDir);

            Module.transform.rotation = targRot;
        }

        private void RotateVirtualCam(double t_sec, ISplineBuilder splineBuilder, float len_sec, Characters.SplineCar car)
        {
            // Uses a separate offset, TimeOffset1, to pick the spline point the camera looks
            // toward.
            double t = (t_sec + Module.TimeOffset1) / len_sec;

            MathUtilsUnity.Vector3d point = splineBuilder.GetPoint(t);
            MathUtilsUnity.Vector3d normal = splineBuilder.GetNormal(t);

            // The look direction is 80 % the module's forward and 20 % the direction from the car
            // to that spline point.
            Vector3 dir = Vector3.Lerp((Module.SplineCarObj.CoordsGoComponent.Coords.CoordsPosToScene(point) - car.transform.position).normalized, Module.transform.forward, 0.8f);
            // TargeLocalRot is applied on top of the look rotation.
            Quaternion targRot = Quaternion.LookRotation(dir, (Vector3)normal) * Quaternion.Euler(Module.TargeLocalRot);

            Module.VirtualCamera.transform.rotation = targRot;
        }

        private void SetNoise()
        {
            // Smooths the spectrum sum with factor 40 * deltaTime, about 0.67 at 60 fps;
            // Mathf.Lerp clamps the factor to 1, so below 40 fps the energy jumps straight to the
            // new value.
            spectrumEnergy = Mathf.Lerp(spectrumEnergy, Module.SplineCarObj.SpectrumFlowComponent.spectrum_sum, 40 * Time.deltaTime);
            // Amplitude stays within 0..MaxNoiseAmpl and frequency within 0.01..MaxNoiseFreq; e.g.
            // energy 2, NoiseAmpl 0.5 and coefficient 1 give amplitude 1 unless MaxNoiseAmpl is
            // lower.
            float noiseAmpl = Mathf.Clamp(spectrumEnergy * Module.NoiseAmpl * noiseAmplCoeff, 0, Module.MaxNoiseAmpl);
            float noisesFreq = Mathf.Clamp(spectrumEnergy * Module.NoisesFreq, 0.01f, Module.MaxNoiseFreq);

            noise.m_AmplitudeGain = noiseAmpl;
            noise.m_FrequencyGain = noisesFreq;
        }

        /// <summary>
        /// Maps ShakeCurrent (default ShakeHigh) to the module's matching coefficient; any other
        /// value returns 0, which keeps the noise amplitude at 0.
        /// </summary>
        private float GetNoiseAmplCoeff()
        {
            var noiseAmplCoeff = 0f;
            string shake = PlayerPrefs.GetString("ShakeCurrent", "ShakeHigh");
            if (shake == "ShakeVeryHigh")
            {
                noiseAmplCoeff = Module.ShakeVeryHigh;
            }

            if (shake == "ShakeHigh")
            {
                noiseAmplCoeff = Module.ShakeHigh;
            }

            if (shake == "ShakeMedium")
            {
                noiseAmplCoeff = Module.ShakeMedium;
            }

            if (shake == "ShakeLow")
            {
                noiseAmplCoeff = Module.ShakeLow;
            }
            return noiseAmplCoeff;
        }
    }

    public class Intro : StateMachines.IState
    {
        public StateMachines.StateMachine Owner { get; set; }

        public SplineCarUIModule Module { get; set; }


        private float introStartTime;

        private float introEndTime;


        private Vector3 vcamVec;
        /// <summary>
        /// Must be set before Enter, which uses it to fix the end time.
        /// </summary>
        public float IntroLen { get; set; }

        public Intro(SplineCarUIModule module)
        {
            Module = module;
        }

        public void Enter()
        {
            introStartTime = Time.time;
            introEndTime = Time.time + IntroLen;

            // Starting camera offset in its parent's local space, 4000 units up and 4000 back
            // along the parent's axes.
            vcamVec = new Vector3(0, 1000, -1000) * 4;
        }

        public int Exit()
        {
            return 0;
        }

        public void UpdateState()
        {
            var vcamTf = Module.VirtualCamera.transform;
            var carTf = Module.SplineCarObj.modelContainer;

            // Elapsed share of the intro, shaped by IntroCurve; the lerps below clamp their factor
            // to 0..1, so once the intro is over the camera holds the final pose.
            float ratio = (Time.time - introStartTime) / (introEndTime - introStartTime);
            ratio = Module.IntroCurve.Evaluate(ratio);

            // The start rotation aims at the car from wherever the camera is this frame, so the
            // blend keeps tracking the car as the camera moves in.
            Quaternion startQ = Quaternion.LookRotation(vcamTf.parent.InverseTransformDirection((carTf.position - vcamTf.position).normalized), carTf.up);
            Quaternion finQ = Quaternion.Euler(Module.TargeLocalRot);

            Module.transform.rotation = carTf.rotation;
            Module.transform.position = carTf.position;
            vcamTf.localRotation = Quaternion.Lerp(startQ, finQ, ratio);


            vcamTf.localPosition = Vector3.Lerp(vcamVec, Module.TargLocalPos, ratio);

            // The switch is tested on Time.time rather than on ratio, so it happens on the first
            // frame after IntroLen seconds have passed.
            if (Time.time > introEndTime)
            {
                StateMachines.IState newState = null;
                if (Module.SplineCarObj.LevelLogic.GameMode == "LevelMode_Cinematic")
                {
                   
                    newState = new Cinematic(Module);
                }
                else
                {
                    newState = new Playing(Module);
                }
                Owner.State = newState;
            }
        }
    }
    public class Cinematic : StateMachines.IState
    {
        public StateMachines.StateMachine Owner { get; set; }

        public SplineCarUIModule Module { get; set; }

        public Vector3 EulerAngles { get; set; }

        private Vector3 vcamLP_0;

        private Quaternion startRot;

        public Cinematic(SplineCarUIModule module)
        {
            Module = module;
        }

        public void Enter()
        {
            vcamLP_0 = Module.VirtualCamera.transform.localPosition;
            startRot = Module.VirtualCamera.transform.rotation;
            Module.OrbitalCameraUI.gameObject.SetActive(true);
            // Hands this state to the orbital camera UI, then hides the HUD and the controls.
            Module.OrbitalCameraUI.CinematicState = this;
            Module.MainUIObj.gameObject.SetActive(false);
            Module.ControlUIObj.gameObject.SetActive(false);
            Module.CanRotate = true;
        }

        public int Exit()
        {
            return 0;
        }

        public void UpdateState()
        {
            
            if (Module.Cam != null)
            {
                MoveModule();
            }

            // Switches to Outro as soon as the judge reports the outro.
            if(Module.SplineCarObj.LevelLogic.Judge.IsOutro() == true)
            {
                var newState = new Outro(Module);
                Owner.State = newState;
            }
        }


        private void MoveModule()
        {
            var tf = Module.transform;
            var car = Module.SplineCarObj;

            tf.position = car.modelContainer.position;

            var carPos = car.CoordsGoComponent.PosInCoords;

            var t_sec = Module.SplineCarObj.audioPlayer.Time_sec_smooth;
            var len_sec = Module.SplineCarObj.audioPlayer.Length_sec;
            var spline = Module.SplineCarObj.SplineBuilder;

            if (Module.CanRotate == true)
            {
                RotateModule(t_sec, spline, len_sec, car);
            }
        }

        private void RotateModule(double t_sec, ISplineBuilder splineBuilder, float len_sec, Characters.SplineCar car)
        {
            var carForwRot = Module.SplineCarObj.transform.rotation;
            // Rotation comes only from EulerAngles in world space; the spline and time arguments
            // are not used.
            var targRot = Quaternion.Euler(EulerAngles);
            Module.transform.rotation = targRot;

        }

    }

    /// <summary>
    /// Terminal state with no behavior: the camera stays wherever the previous state left it.
    /// </summary>
    public class Outro : StateMachines.IState
    {
        public StateMachines.StateMachine Owner { get; set; }

        public SplineCarUIModule Module { get; set; }

        public Outro(SplineCarUIModule module)
        {
            this.Module = module;
        }

        public void Enter()
        {

        }

        public int Exit()
        {
            return 0;
        }

        public void UpdateState()
        {

        }
    }
}
