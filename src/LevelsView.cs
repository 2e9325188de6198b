/*
 * Keeps a horizontal grid of level buttons centred on one level, starting at the last played
 * level. While dragging it tracks the level under the drag and updates the theme background. After
 * release, or after MoveToLevel, it sets a target position that Update eases toward before marking
 * that level as centred. Cell width plus spacing is the step between neighbouring levels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelsView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform view_content;
    private LevelSelector [] levels;
    private LevelSelector currentLevel;

    private ScrollRect scroll;
    private int currentLevelIndex;

    private float button_width, space;
    private bool center_on_level;
    private float end_pos;

    private const float scroll_speed = 10.0f;

    private float start_pos;

    private LevelsSelection levelsSelection;

    private float Ypos;

    void Awake()
    {
        scroll = GetComponent<ScrollRect> ();
        levels = GetComponentsInChildren<LevelSelector> ();
        levelsSelection = GetComponentInParent <LevelsSelection> ();

        GridLayoutGroup grid = view_content.GetComponent<GridLayoutGroup> ();
        button_width = grid.cellSize.x;
        space = grid.spacing.x;

        Ypos = view_content.anchoredPosition.y;
    }

	void Start ()
    {
        currentLevelIndex = GameData.Instance.lastPlayedLevel;
        currentLevel = levels [currentLevelIndex];
        CenterOnCurrentLevel ();

        // Registered on GameData so that closing a window elsewhere scrolls back to the last
        // played level. OnDisable clears it again.
        GameData.Instance.CloseWindow = MoveToLevel;
    }

    void CenterOnCurrentLevel()
    {
        Vector2 pose = view_content.anchoredPosition;
        // Level i sits at minus i times the step, so with 200-wide cells and 50 spacing, level 3
        // is at -750.
        pose.x = -(currentLevelIndex * (button_width + space));
        view_content.anchoredPosition = pose;

        levels [currentLevelIndex].CenterLevel (true);
    }

    #region Drag Interface

    public void OnBeginDrag (PointerEventData eventData)
    {
        start_pos = view_content.anchoredPosition.x;
        currentLevel.CenterLevel (false);
    }

    public void OnDrag (PointerEventData eventData)
    {
        float current_centered_level = view_content.anchoredPosition.x / (button_width + space);
        // Rounds toward the drag direction. At -620 with a 250 step the ratio is -2.48, which
        // gives level 3 when the content is left of start_pos and level 2 otherwise. The result is
        // clamped to valid indices.
        currentLevelIndex = Mathf.Clamp (view_content.anchoredPosition.x < start_pos ? -Mathf.FloorToInt (current_centered_level) : -Mathf.CeilToInt (current_centered_level), 0, levels.Length - 1);
        levelsSelection.ChangeBackground (currentLevelIndex/GameData.Instance.ThemeLevels);
    }

    public void OnEndDrag (PointerEventData eventData)
    {
        // Snapping happens only when no touch remains or the left mouse button is no longer held.
        if (Input.touchCount == 0 || !Input.GetMouseButton (0)) {
            scroll.velocity = Vector2.zero;

            float current_centered_level = view_content.anchoredPosition.x / (button_width + space);
            currentLevelIndex = Mathf.Clamp (view_content.anchoredPosition.x < start_pos ? -Mathf.FloorToInt (current_centered_level) : -Mathf.CeilToInt (current_centered_level), 0, levels.Length - 1);

            end_pos = -(currentLevelIndex * (button_width + space));
            center_on_level = true;
        }
    }

    #endregion
    public void MoveNext()
    {
        currentLevelIndex++;
        currentLevel = levels [currentLevelIndex];
    }

    public void MoveToLevel()
    {
        currentLevel.CenterLevel (false);
        currentLevelIndex = GameData.Instance.lastPlayedLevel;

        end_pos = -(currentLevelIndex * (button_width + space));
        center_on_level = true;
    }

    void Update()
    {
        if (center_on_level) {
            // Lerping by scroll_speed times the frame time covers a fixed share of the remaining
            // gap, about a sixth per frame at 60 fps, so the motion slows near the target.
            Vector2 newPose = new Vector2 (Mathf.Lerp (view_content.anchoredPosition.x, end_pos, scroll_speed * Time.deltaTime), Ypos);
            view_content.anchoredPosition = newPose;

            float diff = Mathf.Abs (view_content.anchoredPosition.x - end_pos);
            // Within 10 units the target level is marked centred. Under 1 unit the easing stops
            // and any leftover scroll velocity is cleared.
            if (diff < 10) {
                currentLevel = levels [currentLevelIndex];
                currentLevel.CenterLevel (true);

                if (diff < 1.0f) {
                    center_on_level = false;
                    scroll.velocity = Vector2.zero;
                }
            }
        }
    }

    void OnDisable()
    {
        GameData.Instance.CloseWindow = null;
    }
}
