using UnityEngine;

/// <summary>
/// A class for boss clickable parts.
/// Add it to the clickable boss part gameobject to be able
/// to deal damage applying mouse.
/// </summary>
public class BossPart : MonoBehaviour
{
    /// <summary>
    /// Boss that receives the damage from this part.
    /// </summary>
    public Boss linkedBoss;
}
