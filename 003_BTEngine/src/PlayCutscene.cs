/*
 * Starts a named cutscene once, after Time.time reaches delay; if no cutscene with that name is
 * found, the search repeats every frame.
 */
using UnityEngine;

public class PlayCutscene : MonoBehaviour
{

    public Cutscene cutscene;

    public string cutsceneName = "Cutscene01";

    public int playCount = 0;

    public float delay = 0;

    private void Update()
    {
        if (playCount > 0)
        {
            return;
        }

        if (Time.time >= delay)
        {

            cutscene = Cutscene.Find(cutsceneName);

            Play();

        }

    }

    public void Play()
    {
        if (!cutscene)
        {
            return;
        }

        cutscene.Play();

        // Counting the play is what stops Update from starting it again.
        playCount++;

    }
}
