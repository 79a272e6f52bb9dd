using GalsaNia.Quatatia.Park;
using UnityEngine;

/// <summary>
/// Editor-only: shows the visual object definition of its object in the inspector. Added only when running in the
/// editor.
/// </summary>
public class VisualObjectEditorComponent : MonoBehaviour
{
	public VisualObjectDefinition Subject { get; set; }
}
