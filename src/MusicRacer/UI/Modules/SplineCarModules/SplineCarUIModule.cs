/*
 * Hub for the spline-car level UI and camera. It exposes inspector-tuned camera values (offsets,
 * noise, shake levels, target pose, intro curve) and references to the sibling UI panels. It runs
 * its own state machine, which starts in an Intro state on Start. Camera distance is a multiplier
 * on the target local position captured at Start, read from PlayerPrefs or set directly by pinch
 * input.
 */
using UnityEngine;
using Cinemachine;
using MusicRacer.Characters;
using MusicRacer.Logic;
using StateMachines;
using UnityEngine.UI;

namespace MusicRacer.UI.Modules.SplineCarModules
{
	public class SplineCarUIModule : UIModuleBase
	{
		public SplineCar SplineCarObj { get; set; }
		static SplineCarUIModule _instance;

		[SerializeField] CinemachineVirtualCamera _virtualCamera;
		[SerializeField] Vector2 _viewCenter;
		[SerializeField] float _rotSmooth;
		[SerializeField] float _timeOffset_sec;
		[SerializeField] float _timeOffset1_sec;
				
		[SerializeField] float _normVelCompensator;

		[SerializeField] float _noiseAmpl;
		[SerializeField] float _noiseFreq;

		[SerializeField] float _shakeLow;
		[SerializeField] float _shakeMedium;
		[SerializeField] float _shakeHigh;
		[SerializeField] float _shakeVeryHigh;

		[SerializeField] Vector3 _targLocalPos = new Vector3(0f, 2.17f, -4.8f);
		[SerializeField] Vector3 _targLocalRot = new Vector3(10f, 0f, 0f);

		public float MaxNoiseFreq;
		public float MaxNoiseAmpl;

		[SerializeField] AnimationCurve _introCurve;
		[SerializeField] float _introLen;
		Camera _cam;
		[SerializeField] MainUI mainUI;
		[SerializeField] ControlUI controlUI;
		[SerializeField] PauseUI pauseUI;
		[SerializeField] ScreenshotMenuUI screenshotMenuUI;
		[SerializeField] EndScreenUI endScreenUI;
		public OrbitalCameraUI OrbitalCameraUI;

		/// <summary>
		/// The new modifier hides an inherited member named instance. Awake assigns _instance, and
		/// the getter searches the scene with FindObjectOfType only while _instance is still null.
		/// </summary>
		public static new SplineCarUIModule instance 
		{
			get 
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<SplineCarUIModule>();
				}
				return _instance;
			}
		}

		public float RotSmooth
		{ 
			get
			{
				return _rotSmooth;
			}	
		} 

		/// <summary>
		/// Resolved lazily by asking Cinemachine for the brain that would render VirtualCamera,
		/// then cached; a null output camera is looked up again on the next read.
		/// </summary>
		public Camera Cam {
			get {
				if (_cam == null) {
					FindCam();
				}
				return _cam;
			}
		}

		public CinemachineVirtualCamera VirtualCamera
		{
			get
			{
				return _virtualCamera;
			}
		}

		public Vector2 ViewCenter
		{
			get
			{
				return _viewCenter;
			} 
		}


		public float TimeOffset
		{
			get
			{
				return _timeOffset_sec;
			}
		}

		public float TimeOffset1
		{
			get
			{
				return _timeOffset1_sec;
			}
		}

		public float NormVelCompensator
		{
			get
			{
				return _normVelCompensator;
			}
		}

		public float NoiseAmpl
		{
			get 
			{
				return _noiseAmpl;
			} 
		}

		public float NoisesFreq
		{
			get
			{
				return _noiseFreq;
			}
		}

		public float ShakeLow
		{
			get
			{
				return _shakeLow;
			}
		}

		public float ShakeMedium
		{
			get
			{
				return _shakeMedium;
			}
		}

		public float ShakeHigh
		{
			get
			{
				return _shakeHigh;
			}
		}

		public float ShakeVeryHigh
		{
			get
			{
				return _shakeVeryHigh;
			}
		}

		public Vector3 TargLocalPos
		{
			get
			{
				return _targLocalPos;
			}
		}

		public Vector3 TargeLocalRot
		{
			get
			{
				return _targLocalRot;
			}
		}

		public AnimationCurve IntroCurve
		{
			get
			{
				return _introCurve;
			}
		}

		public MainUI MainUIObj
		{
			get
			{
				return mainUI;
			}
		}

		public PauseUI PauseUIObj
		{
			get
			{
				return pauseUI;
			}
		}

		public ScreenshotMenuUI ScreenshotMenuUIObj
		{
			get
			{
				return screenshotMenuUI;
			}
		}

		public EndScreenUI EndScreenUIObj
		{
			get
			{
				return endScreenUI;
			}
		}

		public ControlUI ControlUIObj
		{
			get
			{
				return controlUI;
			}
		}

		public bool CanRotate { get; set; }

		private void Awake()
		{
			_instance = this;
		}



		public void UpdateCameraDistance()
		{
			float dist = GetCameraDistance();
			SetCameraDistance(dist);

		}

		/// <summary>
		/// Scales the starting target position; for example, (0, 2.17, -4.8) × 2 = (0, 4.34, -9.6).
		/// The virtual camera is moved only once the state machine has a state; before that, only
		/// _targLocalPos, returned by TargLocalPos, changes.
		/// </summary>
		public void SetCameraDistance(float distance)
		{
			_targLocalPos = startTargLocalPos * distance;
			if (stateMachine != null && stateMachine.State != null)
			{
				_virtualCamera.transform.localPosition = _targLocalPos;
			}
		}

		/// <summary>
		/// Defaults to 1, the unscaled starting position, when no value is stored; nothing in this
		/// class writes the key.
		/// </summary>
		public float GetCameraDistance()
		{
			return PlayerPrefs.GetFloat("CameraDistance", 1);
		}

		StateMachines.StateMachine stateMachine;

		Vector3 startTargLocalPos;


		void Start()
		{
			// Captured before the first UpdateCameraDistance so every later distance scales the
			// original pose rather than an already-scaled one. The state machine is created
			// afterwards, so this first call only updates _targLocalPos.
			startTargLocalPos = _targLocalPos;
			UpdateCameraDistance();
			stateMachine = new StateMachine();
			Intro startState = new Intro(this);
			startState.IntroLen = _introLen;
			stateMachine.State = startState;
		}

		void Update()
		{
			stateMachine.UpdateMachine();
		}

		private void FindCam()
		{
			_cam = CinemachineCore.Instance.FindPotentialTargetBrain(VirtualCamera).OutputCamera;
		}
	}
}
