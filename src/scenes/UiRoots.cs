/*
 * Creates four RectTransform layers under the canvas: menu, currencies, popup and overlay. Because
 * later siblings render on top, overlay draws above popup, and popup draws above menu. Init must
 * run before views are resolved into these roots, since the roots are null until then.
 */
using UnityEngine;

namespace Assets.game.scenes {
  public static class UIRoots {
    public static RectTransform menu { get; private set; }
    public static RectTransform currencies { get; private set; }
    public static RectTransform popup { get; private set; }
    public static RectTransform overlay { get; private set; }

    public static void 
    Init(Canvas canvas) {
      var rootTransform = (RectTransform) canvas.transform;
      menu = GameObjectUtils.CreateRectTransform("Menu", rootTransform);
      currencies = GameObjectUtils.CreateRectTransform("Currencies", rootTransform);
      popup = GameObjectUtils.CreateRectTransform("Popup", rootTransform);
      overlay = GameObjectUtils.CreateRectTransform("Overlay", rootTransform);
    }
  }
}
