/*
 * Checks the minimap camera and the intro splash in a scripted scene. The minimap tests build the
 * player and the minimap, step once so their setup runs, and then read the camera, its render
 * texture and the target it follows. The splash test builds the splash twice around a scene reset
 * and reads which movies the handheld player was asked to play.
 */
using UnityEngine;
using Xunit;

public class MinimapSplashTests : SceneTest
{
    [Fact]
    public void Minimap_RendersToItsImageAndFollowsTheCharacter()
    {
        var player = SceneLayout.Player(Vector3.zero).transform;
        var minimap = SceneLayout.Minimap();
        minimap.aspX = 2f;
        SceneLoop.Step(.02f);

        // The camera renders into a 300 by 300 texture that is also shown on the minimap's image,
        // and aspX overrides the camera's aspect.
        var texture = minimap.GetComponent<Camera>().targetTexture;
        Assert.Equal((300, 300), (texture.width, texture.height));
        Assert.Same(texture, minimap.minimapTexture.texture);
        Assert.Equal(2f, minimap.GetComponent<Camera>().aspect);
        // After one more step, the camera sits over the player's new x and z, 20 units up.
        player.position = new Vector3(3, 0, 4);
        SceneLoop.Step(.02f);
        Assert.Equal(new Vector3(3, 20, 4), minimap.transform.position);
    }

    [Fact]
    public void Minimap_FollowsTheSavedChoice()
    {
        SceneLayout.Player(Vector3.zero);
        var second = new GameObject("Second");
        // Gives the character list a second entry so that saved index 1 has something to pick.
        SceneLayout.characters.characters = new[] { SceneLayout.characters.characters[0], second };
        PlayerPrefs.SetInt("SelectedCharacter", 1);
        var minimap = SceneLayout.Minimap();

        SceneLoop.Step(.02f);

        Assert.Same(second.transform, minimap.Target);
    }

    [Fact]
    public void Splash_PlaysTheFirstVideoOncePerSession()
    {
        SceneLayout.Splash();
        SceneLoop.Step(.02f);
        // The reset clears the scene but not VideoSplash.hasPlayed, so the second splash finds the
        // flag still raised and plays nothing. Only one "intro.mp4" is recorded.
        SceneLoop.Reset();
        SceneLayout.Splash();
        SceneLoop.Step(.02f);

        Assert.Equal(new[] { "intro.mp4" }, Handheld.moviesPlayed);
    }
}
