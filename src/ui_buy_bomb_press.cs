/*
 * Handles clicks on this object's collider by doing nothing.
 */
using UnityEngine;

public class ui_buy_bomb_press : MonoBehaviour
{
    void OnMouseDown()
    {
    }
}
