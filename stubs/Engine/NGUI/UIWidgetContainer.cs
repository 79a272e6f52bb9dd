// Stand-in for NGUI's UIWidgetContainer: the base of components that hold widgets.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
