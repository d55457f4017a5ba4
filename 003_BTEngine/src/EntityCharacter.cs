/*
 * Links a clickable collider to its EntityController and forwards clicks to an optional handler.
 */
using UnityEngine;


public class EntityCharacter : MonoBehaviour
{
    public EntityController _father = null;
    public VoidObjectDelegate onClick = null;

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick(this.gameObject);
        }
    }
}
