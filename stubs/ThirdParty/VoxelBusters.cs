// Stand-in for the Voxel Busters native-plugins asset: a do-nothing sign-in service and the demo scripts' base.
using UnityEngine;

/// <summary>Entry point of the native services.</summary>
public static class NPBinding
{
    public static readonly VoxelBusters.NativePlugins.TwitterService Twitter = new VoxelBusters.NativePlugins.TwitterService();
}

namespace VoxelBusters.NativePlugins
{
    /// <summary>The sign-in service: not available here, so initialising it does nothing.</summary>
    public class TwitterService
    {
        public void Initialise() { }
    }

    /// <summary>A contact entry (named in fields only).</summary>
    public class AddressBookContact { }
}

namespace VoxelBusters.NativePlugins.Demo
{
    /// <summary>Base of the demo scripts for features that are disabled: does nothing.</summary>
    public class NPDisabledFeatureDemo : MonoBehaviour { }
}

namespace VoxelBusters.Utility
{
    /// <summary>A GUI scroll view (named in fields only).</summary>
    public class GUIScrollView { }
}
