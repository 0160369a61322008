// Stand-in for FMOD's result codes, modes, time units, speaker modes, sound types and formats, DSP types and parameters, and channel callback type.
using System;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_FILE_NOTFOUND,
        ERR_FORMAT,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM
    }

    [Flags]
    public enum MODE : uint
    {
        CREATESAMPLE = 1,
        ACCURATETIME = 2
    }

    public enum TIMEUNIT
    {
        MS,
        PCM
    }

    public enum SPEAKERMODE
    {
        STEREO
    }

    public enum SOUND_TYPE
    {
        MPEG,
        OGGVORBIS,
        WAV
    }

    public enum SOUND_FORMAT
    {
        PCM8 = 1,
        PCM16,
        PCM24,
        PCM32,
        PCMFLOAT
    }

    public enum DSP_TYPE
    {
        FFT
    }

    public enum DSP_FFT
    {
        SPECTRUMDATA = 2
    }

    public delegate RESULT CHANNELCONTROL_CALLBACK();
}
