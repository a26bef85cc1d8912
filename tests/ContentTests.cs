/*
 * Checks how AR content reaches the scene through the player harness. Prefabs and asset bundles
 * are shown on a seen target and kept when it is lost. They are fetched again, or read from local
 * copies, when the served folder changes. The tests also cover manifest bundles in the UnityCache
 * folder and the audio, image, video, model-drag and combined-mesh content. Server changes go
 * through the WWW_SERVER setting of the WWW stub, and several tests restart with Host.Start
 * between steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ContentTests : PlayerTest
{
    [Fact]
    public void PrefabShowsOnItsTargetHidesWhenLostAndItsBundleIsKept()
    {
        Show("badge");
        GameObject badge = GameObject.Find("badge(Clone)");
        // The prefab is placed under the target object, named badge_badge here.
        Assert.Equal("badge_badge", badge.transform.parent.name);
        Assert.NotNull(badge.GetComponent<PrefabLoadEventHandler>());
        Run("lose badge");
        Assert.False(badge.activeSelf);
        Run("see badge");
        Assert.True(badge.activeSelf);
        Run("lose badge", "see ship", "frames 1");
        Assert.NotNull(GameObject.Find("ship(Clone)"));
        // The pattern must appear exactly once in the output across losing, seeing again and
        // showing the ship.
        Assert.Single(Regex.Matches(Out.ToString(), "1358-+"));
        Host.Start();
        Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + ServerWithout("download/AR/bundles/models"));
        Show("badge");
        // With the models bundle missing from the served folder, the badge prefab does not appear.
        Assert.Null(GameObject.Find("badge(Clone)"));
        Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + Server);
        // Once the full server is back, losing and seeing the target again is enough for the
        // prefab to appear within half a second.
        Run("lose badge", "see badge", "wait 0.5");
        Assert.NotNull(GameObject.Find("badge(Clone)"));
    }

    [Fact]
    public void ContentComesFromLocalCopiesWhenTheServerIsGone()
    {
        Show("badge");
        string data = Application.persistentDataPath;
        Host.Start();
        // The data path is carried over the restart so the copies saved by the first run stay. The
        // server becomes an empty folder, so the data set and prefab must come from those copies.
        Application.persistentDataPath = data;
        Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + Directory.CreateTempSubdirectory().FullName);
        Show("badge");
        Assert.Contains("badge数据集下载成功", Out.ToString());
        Assert.NotNull(GameObject.Find("badge(Clone)"));
    }

    [Fact]
    public void ManifestBundlesAreFetchedAndCachedUntilCleaned()
    {
        StartAR();
        Run("send IdealAR FetchAllAssetsResource http://203.0.113.10:8080/download/AR/bundles/bundles", "wait 0.2");
        var bundles = Singleton<AssetBundleBehaviour>.Instance.assetBundles;
        Assert.Equal(new[] { "models", "toys" }, bundles.Keys.OrderBy(k => k));
        Assert.NotNull(bundles["toys"].LoadAsset<GameObject>("toy"));
        string cache = Path.Combine(Application.persistentDataPath, "UnityCache");
        // There are two files, one for each bundle. The Caching stub writes one file per url and
        // version pair, named by the SHA-1 of both.
        Assert.Equal(2, Directory.GetFiles(cache).Length);
        Run("send IdealAR CleanAssetBundles");
        // The whole UnityCache folder must be gone, which is what the stub's Caching.CleanCache
        // does.
        Assert.False(Directory.Exists(cache));
        Host.Start();
        Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + ServerWithout("download/AR/bundles/toys"));
        StartAR();
        Run("send IdealAR FetchAllAssetsResource http://203.0.113.10:8080/download/AR/bundles/bundles", "wait 0.2");
        // With toys missing after the restart, only models is loaded and the failed download
        // throws nothing.
        Assert.Equal(new[] { "models" }, Singleton<AssetBundleBehaviour>.Instance.assetBundles.Keys);
        Assert.DoesNotContain("[Exception]", Out.ToString());
    }

    [Fact]
    public void BadgeFetchesTheDefaultDisplayUI()
    {
        Show("badge");
        Assert.True(Singleton<AssetBundleBehaviour>.Instance.assetBundles.ContainsKey("ideal"));
        // The ideal bundle's UI adds exactly one child under IdealUI/ExtendCanvas.
        Assert.Equal(1, GameObject.Find("IdealUI/ExtendCanvas").transform.childCount);
        Host.Start();
        Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + ServerWithout("hehe/assets/IdealInner/ideal"));
        Show("badge");
        Assert.False(Singleton<AssetBundleBehaviour>.Instance.assetBundles.ContainsKey("ideal"));
        Assert.DoesNotContain("[Exception]", Out.ToString());
    }

    [Fact]
    public void AudioContentPlaysOnlyWhileItsTargetIsSeen()
    {
        Show("audio");
        AudioSource audio = Get<AudioSource>("audioEmpty");
        Assert.True(audio.isPlaying);
        Run("lose audio", "frames 1");
        Assert.False(audio.isPlaying);
        Run("see audio", "frames 1");
        Assert.True(audio.isPlaying);
    }

    [Fact]
    public void ImageBoardIsSizedByItsImageAndOpensAWebView()
    {
        Show("image");
        GameObject board = GameObject.Find("IdealImageBoard(Clone)");
        Assert.Equal(0.75f, board.transform.localScale.x, 3);
        Assert.Equal(1f, board.transform.localScale.z, 3);
        // The width is read from the PNG header by the WWW stub's texture, so it is the image
        // file's own width.
        Assert.Equal(240, board.transform.Find("ImageView").GetComponent<MeshRenderer>().material.mainTexture.width);
        Run("send IdealImageBoard(Clone) OpenWebView http://example.org/news");
        // OpenWebView is expected to end in Application.OpenURL, seen through its printed line.
        Assert.Contains("[Application] OpenURL http://example.org/news", Out.ToString());
    }

    [Fact]
    public void OneFingerDragTurnsTheModel()
    {
        StartAR();
        LoadSet("toy_OT");
        Run("see toy", "wait 0.5");
        Transform toy = GameObject.Find("toy(Clone)").transform;
        Vector3 before = toy.forward;
        Run("drag toy(Clone) 30 0");
        // A 30-pixel horizontal drag must turn the model 5 degrees. The dot product of the forward
        // vectors before and after equals cos 5°, about 0.9962, to four decimals, that is 6 pixels
        // a degree.
        Assert.Equal(Math.Cos(5 * Math.PI / 180), Vector3.Dot(before, toy.forward), 4);
    }

    [Fact]
    public void VideoPlaysAndPausesOnTouchAndFullScreenOnDoubleTouch()
    {
        Show("video");
        VideoPlaybackBehaviour video = Get<VideoPlaybackBehaviour>("IdealVideo(Clone)");
        Assert.Equal(0.5625f, video.transform.localScale.z, 3);
        Run("touch IdealVideo(Clone)", "wait 0.4");
        Assert.Equal(VideoPlayerHelper.MediaState.PLAYING, video.CurrentState);
        Run("touch IdealVideo(Clone)", "wait 0.4");
        Assert.Equal(VideoPlayerHelper.MediaState.PAUSED, video.CurrentState);
        // The trailing 2 makes a double touch, which plays full screen from 0. The stub prints "on
        // texture" on each Play that is not full screen, so a single such line means the second
        // touch paused instead of playing again.
        Run("touch IdealVideo(Clone) 2", "wait 1");
        Assert.Contains("intro.mp4 full screen from 0", Out.ToString());
        Assert.Single(Regex.Matches(Out.ToString(), "on texture"));
        Run("send IdealVideo(Clone) InflateKeyframeTexture http://203.0.113.10:8080/download/AR/images/news.png", "frames 1");
        // The height of 320 is read from the PNG header of news.png by the WWW stub's texture.
        Assert.Equal(320, video.KeyframeTexture.height);
    }

    [Fact]
    public void CombineMeshJoinsTheChildMeshesInPlace()
    {
        Show("ship");
        GameObject ship = GameObject.Find("ship(Clone)");
        Mesh mesh = ship.GetComponent<MeshFilter>().mesh;
        // There are 24 vertices and 108 indices, or 36 triangles, which split evenly into three
        // meshes of 8 vertices and 12 triangles.
        Assert.Equal(24, mesh.vertices.Length);
        Assert.Equal(108, mesh.triangles.Length);
        Transform mast = ship.transform.Find("mast");
        Assert.False(mast.gameObject.activeSelf);
        // A corner of the mast's unit cube, taken from mast space into ship space, must be a
        // vertex of the result. So the child meshes were joined in the ship's local frame, and the
        // mast was hidden afterwards.
        Vector3 corner = (ship.transform.worldToLocalMatrix * mast.localToWorldMatrix).MultiplyPoint(new Vector3(0.5f, 0.5f, 0.5f));
        Assert.Contains(mesh.vertices, v => (v - corner).magnitude < 1e-4);
        Assert.Equal(3, mesh.subMeshCount);
        Assert.Equal(3, ship.GetComponent<MeshRenderer>().sharedMaterials.Length);
    }
}
