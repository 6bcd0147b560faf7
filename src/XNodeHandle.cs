/*
 * Draws an editor gizmo at the object's position: a red unit cube, or in Icon mode the named icon;
 * Icon mode with an empty name draws nothing.
 */
using UnityEngine;

/// <summary>
/// 节点注点
/// </summary>
public class XNodeHandle : MonoBehaviour 
{
    public enum Display
    {
        Cube,
        Icon,
    }

    public Display displayMode = Display.Cube;
    public string iconName;
    void OnDrawGizmos()
    {
        if (displayMode == Display.Cube)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position, Vector3.one);
        }
        else if (displayMode == Display.Icon && !string.IsNullOrEmpty(iconName))
        {
            Gizmos.DrawIcon(transform.position, iconName, false);
        }
    }
}
