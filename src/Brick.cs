/*
 * A brick in a grid that passes clicks to the game manager and can be tinted and then restored to
 * its original material color.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Brick : MonoBehaviour, IPointerClickHandler {

    public int layer;
    public int posX;
    public int posY;
    public int neighbours;

    public int type;
    public int brickID;
    public bool enabled;

    MeshRenderer mesh;
    Color startColor;

    void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        // Captured once in Awake, so ResetColor returns to the color the material had at that
        // moment.
        startColor = mesh.material.color;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameManager.Instance.SelectBrick(this);
    }

    public void ChangeColor(Color color)
    {
        mesh.material.color = color;
    }

    public void ResetColor()
    {
        mesh.material.color = startColor;
    }
}
