/*
 * Identifies which alert box button was used: close, positive or negative.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Assets.game.scenes.alertBox {
    public enum AlertBoxButton {
        Close, Positive, Negative
    }
}
