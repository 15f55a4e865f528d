using UnityEngine.InputSystem;

/// <summary>
/// The class generated from the game's input actions: the Player map's Interact action.
/// </summary>
public class PlayerInputActions
{
    private readonly InputAction m_Player_Interact = new InputAction("Interact", binding: "<Keyboard>/e");

    public void Enable()
    {
        m_Player_Interact.Enable();
    }

    public void Disable()
    {
        m_Player_Interact.Disable();
    }

    public PlayerActions Player => new PlayerActions(this);

    public struct PlayerActions
    {
        private PlayerInputActions m_Wrapper;

        public PlayerActions(PlayerInputActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction Interact => m_Wrapper.m_Player_Interact;
    }
}
