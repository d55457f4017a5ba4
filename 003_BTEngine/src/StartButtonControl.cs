/*
 * Holds a button reference and a flag; Start does nothing.
 */
using UnityEngine;

public class StartButtonControl:MonoBehaviour
{
    public UIButton _btn = null;
    private bool _flag = false;

    // Use this for initialization
    void Start()
    {
        
    }
   
}
