// Stand-in for FMOD's result codes, modes, time units, speaker modes and channel callback type.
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

    public delegate RESULT CHANNELCONTROL_CALLBACK();
}
