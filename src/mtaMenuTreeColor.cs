using UnityEngine;

/// <summary>
/// Keeps a tree's leaf and trunk sprite colors in sync with two exposed colors, so they can be
/// tuned or animated per instance.
/// </summary>
public class mtaMenuTreeColor : MonoBehaviour {

    // Color to apply to the leaves
    public Color _LeafColor;
    // Color to apply to the trunk
    public Color _TrunkColor;
    // Render the leave prefab will have
    public SpriteRenderer _TreeLeaves;
    // Renderer the trunk of the tree prefab will have
    public SpriteRenderer _TreeTrunk;

    /// <summary>
    /// Reapplied every frame so an Animator driving _LeafColor or _TrunkColor shows up on the
    /// sprites.
    /// </summary>
    void Update()
    {
        _TreeLeaves.color = _LeafColor;
        _TreeTrunk.color = _TrunkColor;
    }

    /// <summary>
    /// Editor helper: finds the named child sprites and copies their current colors, so the first
    /// Update changes nothing.
    /// </summary>
    [ContextMenu("Configure Tree")]
    public void ConfigureTree()
    {
        // Throws a NullReferenceException if no child carries this exact name.
        GameObject leaves = getChildGameObject(gameObject, "FEUILLAGE_SPRITE");
        _TreeLeaves = leaves.GetComponent<SpriteRenderer>();
        _LeafColor = _TreeLeaves.color;
        GameObject trunk = getChildGameObject(gameObject, "TRONC_SPRITE");
        _TreeTrunk = trunk.GetComponent<SpriteRenderer>();
        _TrunkColor = _TreeTrunk.color;
    }

    /// <summary>
    /// Brut Force Child GameObject...
    /// </summary>
    public static GameObject getChildGameObject(GameObject fromGameObject, string withName)
    {
        // Includes the root itself and inactive children are skipped; the first match in hierarchy
        // order wins, null if none.
        Transform[] ts = fromGameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts) if (t.gameObject.name == withName) return t.gameObject;
        return null;
    }
}
