// Stand-in for FMOD's core System: decodes whole files into memory, plays them on virtual channels, makes FFT DSP units, and reports one output device.
using System;
using System.IO;

namespace FMOD
{
    public struct ChannelGroup
    {
    }

    public struct System
    {
        private const string DriverName = "Virtual output";
        private static readonly Guid DriverGuid = new Guid("5a1c7e0d-3b9f-4c2a-8e61-0f4d2b7a9c35");

        /// <summary>
        /// mode is ignored, unlike FMOD, which honours flags such as CREATESTREAM.
        /// </summary>
        public RESULT createSound(string name, MODE mode, out Sound sound)
        {
            sound = default;
            name = UnityEngine.Networking.WebFetch.LocalPath(name) ?? name;
            if (!File.Exists(name))
            {
                return RESULT.ERR_FILE_NOTFOUND;
            }
            try
            {
                sound = new Sound(Decoder.Decode(name));
                return RESULT.OK;
            }
            catch (Exception)
            {
                return RESULT.ERR_FORMAT;
            }
        }

        /// <summary>
        /// channelgroup is ignored, unlike FMOD, which plays on the given group.
        /// </summary>
        public RESULT playSound(Sound sound, ChannelGroup channelgroup, bool paused, out Channel channel)
        {
            channel = default;
            if (!sound.Valid)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            channel = new Channel(new ChannelData(sound.data, paused));
            return RESULT.OK;
        }

        /// <summary>
        /// type is ignored, unlike FMOD, which builds a DSP of that type.
        /// </summary>
        public RESULT createDSPByType(DSP_TYPE type, out DSP dsp)
        {
            dsp = new DSP(new DSPData());
            return RESULT.OK;
        }

        public RESULT getDriver(out int driver)
        {
            driver = 0;
            return RESULT.OK;
        }

        public RESULT getDriverInfo(int id, out string name, int namelen, out Guid guid, out int systemrate, out SPEAKERMODE speakermode, out int speakermodechannels)
        {
            bool known = id == 0;
            name = known ? DriverName.Substring(0, Math.Min(namelen, DriverName.Length)) : "";
            guid = known ? DriverGuid : Guid.Empty;
            systemrate = known ? 48000 : 0;
            speakermode = SPEAKERMODE.STEREO;
            speakermodechannels = known ? 2 : 0;
            return known ? RESULT.OK : RESULT.ERR_INVALID_PARAM;
        }

        public void clearHandle()
        {
            this = default;
        }
    }
}
