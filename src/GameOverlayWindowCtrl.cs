/*
 * Turns joystick input into player control each frame while GameController has a self role. In the
 * Ready state any stick input starts the game, and in the Game state the input moves or stops the
 * role and its gravity is updated. Awake publishes this instance through the static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverlayWindowCtrl : ClosableWindowCtrl
{
    public static GameOverlayWindowCtrl instance;
    public JoystickComponentCtrl NavigatorJoystickComponent;

    private void Awake()
    {
        instance = this;
    }

    public override void Init()
    {
        base.Init();
    }

    void Update()
    {
        if (GameController.Instance.selfRole != null)
        {
            if (GameController.Instance.gameState == GameState.Ready)
            {
                if (NavigatorJoystickComponent.Horizontal != 0 || NavigatorJoystickComponent.Vertical != 0)
                {
                    GameController.Instance.StartGame();
                }
            }


            // This is a separate check rather than else-if, so if StartGame has already set the
            // state to Game, the same frame also moves the role.
            if (GameController.Instance.gameState == GameState.Game)
            {

                if (NavigatorJoystickComponent.Horizontal != 0 || NavigatorJoystickComponent.Vertical != 0)
                {
                    Vector3 dir = Vector3.right * NavigatorJoystickComponent.Horizontal + Vector3.forward * NavigatorJoystickComponent.Vertical;
                    // Normalizing makes speed independent of stick tilt: inputs of (0.3, 0) and
                    // (1, 0) both give (1, 0, 0).
                    dir.Normalize();
                    GameController.Instance.selfRole.Move(dir);
                    EventDispatcher.GameEvent.DispatchEvent<bool>(EventType.EndMoveState, false);
                }
                else
                {
                    // When the stick is released, the role stops and attacks.
                    GameController.Instance.selfRole.StopMove();
                    GameController.Instance.selfRole.PlayAttack();
                }
                GameController.Instance.selfRole.UpdateGravity();
            }
        }


    }

    public void OnTapAttackerJoystickComponent()
    {
    }
}
