/*
 * Checks the badge contents through the player harness. Each test shows a badge prefab and drives
 * taps, touches and waits through Run. It then checks the clip name and play state of the badge's
 * AudioSource, the BadgeController's rotation and the messages written to Out. The third test
 * leans on the WWW stub's WWW_SERVER setting to serve from a folder with clips left out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BadgeTests : PlayerTest
{
    const string Song = "dalvobex_song.mp3";

    [Fact]
    public void BadgeTurnsWhileTheSongPlaysAndGoesBackWhenItStops()
    {
        Show("badge");
        GameObject badge = GameObject.Find("badge(Clone)");
        BadgeController controller = badge.GetComponent<BadgeController>();
        AudioSource source = badge.GetComponent<AudioSource>();
        Assert.Equal(7, controller.audioClips.Count);
        Run("tap plane", "wait 1.2");
        Assert.Equal(Song, source.clip.name);
        Assert.True(source.isPlaying && controller.isRotate);
        float angle = badge.transform.localEulerAngles.y;
        Run("wait 0.5");
        // Half a second of turning adds 22.5 degrees about y, that is 45 degrees a second, checked
        // to one decimal place.
        Assert.Equal(angle + 22.5f, badge.transform.localEulerAngles.y, 1);
        Run("wait 2");
        Assert.False(controller.isRotate);
        // When rotation stops, the badge goes back to its starting rotation, identity, instead of
        // staying at the angle it had reached.
        Assert.Equal(Quaternion.identity, badge.transform.localRotation);
    }

    [Fact]
    public void TappedPartPlaysItsClipAndTheSongNeedsTheCentreAlone()
    {
        Show("badge");
        AudioSource source = Get<AudioSource>("badge(Clone)");
        // A click near the screen corner is meant to hit no part, so the printed message for a
        // missed tap is expected.
        Input.Click(new Vector2(5, 5));
        Player.Frame();
        Assert.Contains("没有点中物体", Out.ToString());
        Run("wait 0.5", "tap xi");
        Assert.Equal("2.mp3", source.clip.name);
        Assert.True(source.isPlaying);
        // The first centre tap after a part's clip gives 1.mp3, which has stopped 1.2 s later.
        // Only the next centre tap reaches the song.
        Run("wait 0.6", "tap plane", "wait 1.2");
        Assert.Equal("1.mp3", source.clip.name);
        Assert.False(source.isPlaying);
        Run("tap plane", "wait 1.2");
        Assert.Equal(Song, source.clip.name);
    }

    [Fact]
    public void BadgeIgnoresTapsUntilAllSevenClipsAreThere()
    {
        // The served copy lacks 7.mp3, so only six of the seven clips arrive. A tap then gives the
        // not-yet-loaded message and nothing plays.
        System.Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + ServerWithout("download/AR/audios/7.mp3"));
        Show("badge");
        Run("tap plane");
        Assert.Contains("音频还未加载完成！", Out.ToString());
        Assert.False(Get<AudioSource>("badge(Clone)").isPlaying);
        Host.Start();
        // After the restart all seven clips are missing, and badgeevent must take a tap without
        // throwing.
        System.Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + ServerWithout(Enumerable.Range(1, 7).Select(i => "download/AR/audios/" + i + ".mp3").ToArray()));
        Show("badgeevent");
        Run("tap plane", "wait 1.2");
        Assert.DoesNotContain("[Exception]", Out.ToString());
    }

    [Fact]
    public void SingleTapOnTheCentrePlaysTheFirstClipThenTheSongAndADoubleTapStops()
    {
        Show("badgeevent");
        AudioSource source = Get<AudioSource>("badgeevent(Clone)");
        Run("tap plane", "wait 0.4");
        Assert.Equal("1.mp3", source.clip.name);
        Run("wait 1");
        Assert.Equal(Song, source.clip.name);
        Assert.True(source.isPlaying);
        // Two taps in one step count as a double tap, which stops the song. The further second of
        // waiting shows it does not start again.
        Run("tap plane", "tap plane");
        Assert.False(source.isPlaying);
        Run("wait 1");
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void TouchedPartShowsItsMessageAndTheCentrePlaysClipOne()
    {
        Show("badgetouch");
        BadgeController controller = Get<BadgeController>("badgetouch(Clone)");
        Assert.True(controller.isRotate);
        Run("touch plane");
        Assert.False(controller.isRotate);
        Run("touch xi");
        // The touched part's message is read back from the GUI text drawn in that rectangle.
        Assert.Equal("点击了西......", GUI.Text(new Rect(10, 350, 200, 50)));
        Run("touch plane", "frames 1");
        AudioSource source = Get<AudioSource>("badgetouch(Clone)");
        Assert.True(source.isPlaying);
        // The length, 0.504 s to three decimals, comes from the NLayer duration read in the WWW
        // stub's GetAudioClip.
        Assert.Equal(0.504f, source.clip.length, 3);
    }
}
