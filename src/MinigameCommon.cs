/*
 * Abstract base for a minigame: it exposes the timer, score, goal, level, reward and index that
 * the controller reads while playing, and the lifecycle hooks a concrete game implements.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public abstract class MinigameCommon : MonoBehaviour
{
    [HideInInspector]
    public int index;
    [HideInInspector]
    public float timer;
    [HideInInspector]
    public int score;
    [HideInInspector]
    public int goal;
    [HideInInspector]
    public int level;
    [HideInInspector]
    public int reward;

    public abstract void Reset();
    public abstract void LevelUp();
    public abstract void Over();
    public abstract void Tick();
    public abstract void Resume();
    public abstract void Pause();
}
