// Stand-in for Mirror's attributes. Nothing weaves code here: commands and ClientRpcs run as direct
// calls, as on a host, and SyncVar changes are found by NetworkLoop once a frame.
using System;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public sealed class ServerAttribute : Attribute
    {
    }

    public sealed class CommandAttribute : Attribute
    {
    }

    public sealed class ClientRpcAttribute : Attribute
    {
    }
}
