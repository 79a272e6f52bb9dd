using GalsaNia.Quatatia.Park;
using UnityEngine;

/// <summary>
/// Editor-only: shows the visual element definition of its object in the inspector. Added only when running in the
/// editor.
/// </summary>
public class VisualElementEditorComponent : MonoBehaviour
{
	public VisualElementDefinition Subject { get; set; }
}
