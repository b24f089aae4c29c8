using UnityEngine;
using UnityEngine.Serialization;

// Sage Tree Asset
[AddComponentMenu("Sage/Game/RoleAnim_GameController")]
public class RoleAnim_GameController : RoleAnim_BaseController
{
}
