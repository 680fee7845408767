/*
 * Groups the five in-game actions, each bound to one gamepad or keyboard control path, so they can
 * be enabled or disabled together. An action reacts to input, raising its performed and canceled
 * events, only while it is enabled, so Enable must come before play.
 */
using UnityEngine.InputSystem;

// The plain shape of the class that the Input System generates from the input actions.
public class Controls
{
    public class IngamePlayerActions
    {
        public InputAction Movement = new InputAction("Movement", "<Gamepad>/leftStick/x");
        public InputAction OnJumpPressed = new InputAction("OnJumpPressed", "<Gamepad>/buttonSouth");
        public InputAction TogglePauseGame = new InputAction("TogglePauseGame", "<Gamepad>/start");
        public InputAction GoBack = new InputAction("GoBack", "<Gamepad>/buttonEast");
        public InputAction GoBackOrTogglePauseKeyboard = new InputAction("GoBackOrTogglePauseKeyboard", "<Keyboard>/escape");

        /// <summary>
        /// A fresh array is built on each read, in declaration order.
        /// </summary>
        internal InputAction[] All => new[] { Movement, OnJumpPressed, TogglePauseGame, GoBack, GoBackOrTogglePauseKeyboard };
    }

    public IngamePlayerActions IngamePlayer = new IngamePlayerActions();

    public void Enable()
    {
        foreach (InputAction action in IngamePlayer.All)
        {
            action.Enable();
        }
    }

    public void Disable()
    {
        foreach (InputAction action in IngamePlayer.All)
        {
            action.Disable();
        }
    }
}
