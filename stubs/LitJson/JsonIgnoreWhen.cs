// Stand-in for LitJson's JsonIgnoreWhen flags, which the game's src/LitJson/JsonProperty.cs uses and the LitJson package lacks.
using System;

namespace LitJson
{
    [Flags]
    public enum JsonIgnoreWhen
    {
        Never = 0,
        Serializing = 1,
        Deserializing = 2,
    }
}
