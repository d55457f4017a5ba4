/*
 * Shows exactly one of two UI roots at start: the local-game object when the run type is local,
 * otherwise the network-game object.
 */
using UnityEngine;

public class LocalGameUI : MonoBehaviour
{
    public GameObject localGame;
    public GameObject netGame;

	// Use this for initialization
	void Start ()
    {
        if (GlobalVariable_Unity._runType == emRunType.rt_gamelocal)
        {
            localGame.SetActive(true);
            netGame.SetActive(false);
        }
        else
        {
            localGame.SetActive(false);
            netGame.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
