using System;
using UnityEngine;
using Xunit;

// The stand-in scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, an empty saved game and lowered static flags.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        SceneLoop.Reset();
        PlayerPrefs.DeleteAll();
        Handheld.moviesPlayed.Clear();
        VideoSplash.hasPlayed = false;
        GuiManager.tagfrnd = false;
        GuiManager.tagDragn = false;
        LevelManager.lvlno = 0;
        WolfAI.attacking = false;
    }

    /// <summary>Steps frame by frame until the condition holds; false when seconds run out first.</summary>
    protected static bool Until(Func<bool> condition, float seconds = 3f)
    {
        for (float t = 0; t < seconds; t += SceneLoop.frameTime)
        {
            if (condition()) return true;
            SceneLoop.Step(SceneLoop.frameTime);
        }
        return condition();
    }
}
