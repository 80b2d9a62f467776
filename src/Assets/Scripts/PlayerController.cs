/*
 * Drives one painter, either the player or an AI, and paints the floor beneath it each frame. In
 * the menu only the player moves, spinning in place. In game the player steers by dragging from
 * the press point while an AI walks to random map points. Both turn at a capped rate, are clamped
 * to GameController's bounds and paint onto an InkCanvas found by a downward raycast. A random
 * score set at round start orders players through CompareTo, and kill hides the object until
 * startGameClicked reactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour, System.IComparable<PlayerController>
{
    [System.Serializable]
    enum UseMethodType { RaycastHitInfo, WorldPoint, NearestSurfacePoint, DirectUV };

    [SerializeField]
    Es.InkPainter.Brush brush = null;

    [SerializeField]
    UseMethodType useMethodType = UseMethodType.RaycastHitInfo;

    /// <summary>
    /// Maximum turn speed in degrees per second used by SetRotation.
    /// </summary>
    protected float TurnRate = 650f;

    public Vector3 direction = Vector3.right;

    [HideInInspector]
    public bool isMyPlayer = false;
    [HideInInspector]
    public Color playerColor;

    Vector3 previousPos;
    float playerSpeed = 3f;
    public Vector3 targetPos = Vector3.zero;

    public float ForwardAngle;
    protected float TargetForward;
    public bool isMoving = false;
    public string playerName;

    bool isKilled = false;

    /// <summary>
    /// Leaderboard score: a random value set at round start, not measured from painting.
    /// </summary>
    int tempScore = 0;

    public void initAIBeforeGame(Color c)
    {
        playerColor = c;
        playerName = NameManager.instance.getRandomName(false);
        brush.Color = playerColor;

        transform.GetComponent<Renderer>().material.color = playerColor;
    }

    public void startGameClicked()
    {
        // Integer Range excludes the upper bound, so the score is 1 to 11.
        tempScore = UnityEngine.Random.Range(1, 12);

        isKilled = false;
        isMoving = true;
        if (isMyPlayer)
        {
            skinUpdated();
            playerName = NameManager.instance.getPlayerName();
        }
        else
        {
            // A zero target makes Update pick a fresh random destination on the first frame.
            targetPos = Vector3.zero;
        }
        // Keeps only the yaw, clearing any tilt.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        brush.Scale = 0.01f;
        brush.Color = playerColor;

        gameObject.SetActive(true);
    }

    public void skinUpdated()
    {
        playerColor = SkinManager.instance.getMyPlayerColor();
        transform.GetComponent<Renderer>().material.color = playerColor;
    }

    private void Update()
    {
        if (isKilled)
        {
            return;
        }

        if (GameController.instance.gameState == GameStates.MAIN_MENU)
        {
            if (isMyPlayer)
            {
                // Spins the idle player at 90 degrees per second.
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y + 90 * Time.deltaTime, 0);
            }
        }
        else
        {
            if (isMyPlayer)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // previousPos is set only on press, so direction is measured from the press
                    // point like a virtual joystick. On the press frame the offset is zero, giving
                    // a zero direction and no motion until the finger moves.
                    previousPos = Input.mousePosition;

                    if (GameController.instance.gameState == GameStates.MAIN_MENU)
                    {
                        return;
                    }
                }

                if (Input.GetMouseButton(0))
                {
                    isMoving = true;
                    Vector3 currentPos = Input.mousePosition;
                    float deltaX = (currentPos - previousPos).x;
                    float deltaY = (currentPos - previousPos).y;

                    deltaX *= 0.2f;
                    deltaY *= 0.2f;

                    Vector2 tmp = new Vector2(deltaX, deltaY).normalized;
                    direction = new Vector3(tmp.x, 0, tmp.y);
                }

                if (Input.GetMouseButtonUp(0))
                {
                    isMoving = false;
                }

                SetRotation(direction);

                if (isMoving)
                {
                    transform.position += new Vector3(direction.x, 0, direction.z) * playerSpeed * Time.deltaTime;
                    updateCamera();
                }
            }
            else
            {
                // A new target is chosen once within 0.1 units of the current one, or when the
                // target is the zero vector.
                if (targetPos == Vector3.zero || Vector3.Distance(targetPos, transform.position) <= 0.1f)
                {
                    targetPos = GameController.instance.getRandomPositionOnMap();
                }
                direction = (targetPos - transform.position).normalized;
                SetRotation(direction);

                if (isMoving)
                {
                    transform.position += new Vector3(direction.x, 0, direction.z) * playerSpeed * Time.deltaTime;
                }
            }

            // Clamps each axis to the bounds GameController sets in Start, -10 to 10.
            if (transform.position.x < GameController.instance.minX)
            {
                transform.position = new Vector3(GameController.instance.minX, transform.position.y, transform.position.z);
            }

            if (transform.position.x > GameController.instance.maxX)
            {
                transform.position = new Vector3(GameController.instance.maxX, transform.position.y, transform.position.z);
            }

            if (transform.position.z < GameController.instance.minZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, GameController.instance.minZ);
            }

            if (transform.position.z > GameController.instance.maxZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, GameController.instance.maxZ);
            }

            Ray ray = new Ray(transform.position, Vector3.down);

            // Paints whatever InkCanvas lies under the player with this player's brush; hits
            // without one are skipped.
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                Es.InkPainter.InkCanvas canvas = hit.transform.GetComponent<Es.InkPainter.InkCanvas>();

                if (canvas != null)
                {
                    canvas.Paint(brush, hit);
                }
            }
        }
    }

    public int getCompletePercentage()
    {
        return tempScore;
    }

    public Color getPlayerColor()
    {
        return playerColor;
    }

    /// <summary>
    /// Floored modulo, in [0, b) for positive b: mod(-30, 360) = 330, where the % operator gives
    /// -30.
    /// </summary>
    float mod(float a, float b)
    {
        return a - b * Mathf.Floor(a / b);
    }

    protected void SetRotation(Vector3 direction)
    {
        // Heading measured from +Z towards +X: direction (1, 0, 0) gives 90 degrees.
        TargetForward = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        if (ForwardAngle != mod(TargetForward, 360))
        {
            // DeltaAngle takes the short way round: from 350 to 10 it returns +20. At 650 degrees
            // per second and a 0.016 s frame the turn is capped at 10.4, so the angle moves to
            // 360.4 and wraps to 0.4.
            float step = Mathf.DeltaAngle(ForwardAngle, TargetForward);
            float toTurn = Mathf.Min(Mathf.Abs(step), TurnRate * Time.deltaTime) * Mathf.Sign(step);
            ForwardAngle += toTurn;
            ForwardAngle = mod(ForwardAngle, 360);
        }
        // A fixed 90 degree offset is added when the heading is applied to the transform.
        transform.eulerAngles = new Vector3(0, ForwardAngle + 90, 0);
    }

    public void updateCamera()
    {
        Camera.main.transform.position = transform.position + new Vector3(0, 4.5f, -4f);
    }

    //CompareTo is from IComparable interface
    public int CompareTo(PlayerController other)
    {
        // Reversed comparison so List.Sort orders highest score first: for this = 9 and other = 4,
        // 4.CompareTo(9) is -1, placing the 9 first.
        return other.getCompletePercentage().CompareTo(getCompletePercentage());
    }

    public void kill()
    {
        isKilled = true;
        // Deactivation stops Update for this object; startGameClicked reactivates it.
        gameObject.SetActive(false);
    }

    public bool isPlayerKilled()
    {
        return isKilled;
    }
}
