using GalsaNia.Core.Game.Entities;
using UnityEngine;

/// <summary>
/// Editor-only: shows the entity of its object in the inspector. Added only when running in the
/// editor.
/// </summary>
public class GameEntityEditorComponent : MonoBehaviour
{
	public GameEntity Subject { get; set; }
}
