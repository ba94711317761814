// Stands in for the Spine runtime types that the declaration-only files src/Spine/*.cs and
// src/ISkeletonAnimation.cs name; nothing uses them at run time.
namespace Spine
{
    public class Skin { }
    public class Skeleton { }
    public class Event { }
    public class AtlasPage { }
    public class RegionAttachment { }
    public class MeshAttachment { }
    public class SkinnedMeshAttachment { }
    public class BoundingBoxAttachment { }
}

public class SkeletonRenderer : UnityEngine.MonoBehaviour { }
