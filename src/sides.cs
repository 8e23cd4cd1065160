/*
 * On each enable, picks a side style from the saved level: below variation 4 its own mesh shows,
 * otherwise one child from side is activated instead.
 */
using UnityEngine;

public class sides : MonoBehaviour
{
    public Transform[] side;
    LevelChunkManager chunkManager;
    MeshRenderer mr;

    void OnEnable()
    {
        if (chunkManager == null) {
           chunkManager = GameObject.FindWithTag("chunkManager").GetComponent<LevelChunkManager>();
        }

        // A saved level of 1, or no saved level, gives variation 0.
        int variation = ES2.Exists("level") ? ES2.Load<int>("level") - 1 : 0;
        // Sections past an unfinished level's finish line use the next level's variation.
        if (chunkManager.placedFinishLine && !GlobalControl.levelCompleted) {
            if (chunkManager.finishLine.position.z < transform.position.z) {
                variation++;
            }
        }

        if (variation + 1 < 5) {
            if (mr == null) {
                    mr = GetComponent<MeshRenderer>();
                }
            mr.enabled = true;
        } else {
            if (mr == null) {
                    mr = GetComponent<MeshRenderer>();
                }
            mr.enabled = false;
            // Wraps variation into range, e.g. 5 with three sides becomes 2.
            while (variation >= side.Length) {
                variation -= side.Length;
            }

            for (int i = 0; i < side.Length; i++) {
                side[i].gameObject.SetActive(false);
            }

            side[variation].gameObject.SetActive(true);
        }
    }
}
