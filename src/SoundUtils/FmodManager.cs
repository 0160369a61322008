/*
 * Exposes the FMOD core and Studio systems from the FMODUnity runtime manager as statics, loads
 * sounds as in-memory samples, and shows the current output driver's GUID in a UI text every
 * frame.
 */
using FMOD;
using FMOD.Studio;
using FMODUnity;
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

namespace SoundUtils
{
    public class FmodManager : SingletonMonoBeh<FmodManager>
    {
        public static FMOD.Studio.System fmodStudio;
        public static FMOD.System fmodSystem;

        public Text text;

        public static Sound CreateSound(string path)
        {
            Sound result;
            // CREATESAMPLE decodes the whole file into memory at load, and ACCURATETIME has FMOD
            // work out the sound's exact length.
            RuntimeManager.Instance.coreSystem.createSound(path, MODE.CREATESAMPLE | MODE.ACCURATETIME, out result);
            return result;
        }

        void Awake()
        {
            Init();
            fmodSystem = RuntimeManager.Instance.coreSystem;
            fmodStudio = RuntimeManager.Instance.studioSystem;
        }

        void OnDestroy()
        {
            // clearHandle only resets these static wrappers and does not release the systems.
            fmodSystem.clearHandle();
            fmodStudio.clearHandle();
        }

        void Init()
        {
        }

        public void OnApplicationFocus(bool focus)
        {
        }

        public void Update()
        {
            int driver;
            RuntimeManager.Instance.coreSystem.getDriver(out driver);
            // Only the driver GUID is used; the other outputs are discarded.
            RuntimeManager.Instance.coreSystem.getDriverInfo(driver, out string name, 0, out Guid guid, out int systemRate, out SPEAKERMODE speakerMode, out int speakerModeChannels);
            this.text.text = guid.ToString();
        }
    }
}
