using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The board: lays out the bricks in layers, deals tile types in pairs, and keeps time and score.
/// A brick is free when no brick lies on it and a side is empty.
/// </summary>
public class GameManager : MonoBehaviour {

    public static GameManager Instance { get; private set; }

    public EndWindow endWindow;
    public GameObject outOfMovesWindow;
    public Color selectColor = new Color(1f, 0.85f, 0.3f);

    public int pairScore = 50;
    // Each second below bonusTime adds bonusPerSecond, so fast play earns up to 3 stars.
    public float bonusTime = 180f;
    public int bonusPerSecond = 15;
    public float darknessPerSecond = 1f / 30f;

    // Columns and rows of each layer, centred on the one below.
    private static readonly int[,] layers = { { 6, 4 }, { 4, 2 }, { 2, 1 } };

    private List<Brick> bricks = new List<Brick>();
    private Brick selected;
    private float time;
    private int score;
    private bool playing;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (playing)
        {
            time += Time.deltaTime;
            GameData.Instance.ReduceDarkness(-Time.deltaTime * darknessPerSecond);
        }
    }

    public void StartGame(int level)
    {
        foreach (Brick brick in bricks)
            Destroy(brick.gameObject);
        bricks.Clear();

        for (int layer = 0; layer < layers.GetLength(0); layer++)
        {
            int x0 = (layers[0, 0] - layers[layer, 0]) / 2, y0 = (layers[0, 1] - layers[layer, 1]) / 2;
            for (int y = y0; y < y0 + layers[layer, 1]; y++)
                for (int x = x0; x < x0 + layers[layer, 0]; x++)
                {
                    Brick brick = Instantiate(Resources.Load<GameObject>("Brick")).GetComponent<Brick>();
                    brick.transform.SetParent(transform);
                    brick.transform.localPosition = new Vector3(x, y, -layer);
                    brick.layer = layer;
                    brick.posX = x;
                    brick.posY = y;
                    brick.brickID = bricks.Count;
                    brick.gameObject.name = "Brick " + brick.brickID;
                    bricks.Add(brick);
                }
        }

        // Later themes deal more kinds of tiles.
        Deal(5 + level / GameData.Instance.ThemeLevels);
        RefreshBricks();

        selected = null;
        time = 0;
        score = 0;
        playing = true;
    }

    /// <summary>
    /// Takes the board apart two free bricks at a time, giving each two the same random type, so
    /// at least one order clears it. A take that gets stuck starts over.
    /// </summary>
    void Deal(int types)
    {
        List<Brick> left;
        do
        {
            left = new List<Brick>(bricks);
            List<Brick> free;
            while ((free = left.FindAll(b => IsFree(b, left))).Count >= 2)
            {
                int type = Random.Range(0, types);
                for (int i = 0; i < 2; i++)
                {
                    Brick brick = free[Random.Range(0, free.Count)];
                    free.Remove(brick);
                    left.Remove(brick);
                    brick.type = type;
                }
            }
        } while (left.Count > 0);
    }

    bool IsFree(Brick brick, List<Brick> board)
    {
        brick.neighbours = 0;
        bool covered = false;
        foreach (Brick other in board)
        {
            if (other.posY != brick.posY)
                continue;
            if (other.layer == brick.layer && Mathf.Abs(other.posX - brick.posX) == 1)
                brick.neighbours++;
            if (other.layer == brick.layer + 1 && other.posX == brick.posX)
                covered = true;
        }
        return !covered && brick.neighbours < 2;
    }

    void RefreshBricks()
    {
        foreach (Brick brick in bricks)
            brick.enabled = IsFree(brick, bricks);
    }

    public void SelectBrick(Brick brick)
    {
        if (!playing || !brick.enabled)
            return;

        if (brick == selected)
        {
            brick.ResetColor();
            selected = null;
        }
        else if (selected && selected.type == brick.type)
        {
            Remove(selected);
            Remove(brick);
            selected = null;
            score += pairScore;
            CheckBoard();
        }
        else
        {
            if (selected)
                selected.ResetColor();
            selected = brick;
            brick.ChangeColor(selectColor);
        }
    }

    void Remove(Brick brick)
    {
        bricks.Remove(brick);
        Destroy(brick.gameObject);
    }

    void CheckBoard()
    {
        RefreshBricks();
        if (bricks.Count == 0)
        {
            playing = false;
            GameData.Instance.levelsInRow++;
            score += Mathf.Max(0, (int)(bonusTime - time)) * bonusPerSecond;
            endWindow.ShowEndWindow(time, score);
        }
        else if (!HasFreePair())
        {
            playing = false;
            GameData.Instance.levelsInRow = 0;
            outOfMovesWindow.SetActive(true);
        }
    }

    bool HasFreePair()
    {
        List<Brick> free = bricks.FindAll(b => b.enabled);
        return free.Exists(a => free.Exists(b => b != a && b.type == a.type));
    }
}
