/*
 * Bit flags for movement axes, where Both (3) equals Horizontal | Vertical.
 */
using UnityEngine;

/// @cond development
namespace CnControls
{
   [System.Flags]
   public enum ControlMovementDirection{Horizontal=1 , Vertical=2 , Both=3}
}
/// @endcond
