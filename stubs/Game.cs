// Stand-ins for the game's classes that the plugin reads; the host fills them.
using UnityEngine;

public class ZNetScene : MonoBehaviour { public static ZNetScene instance; }

public class Player : MonoBehaviour { public static Player m_localPlayer; }

public class Water : MonoBehaviour { public static readonly List<Water> Instances = new(); }

public class WaterVolume : MonoBehaviour
{
    public static readonly List<WaterVolume> Instances = new();

    public MeshRenderer m_waterSurface;
}
