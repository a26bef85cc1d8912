/*
 * These tests cover the AR data set lifecycle. A set is loaded by sending LoadOrActiveAR with a
 * stub JSON path after StartAR. Its target data is downloaded under persistentDataPath/DATASET,
 * and components are fitted to its targets. A failed download hands the JSON back to
 * IdealARBehaviour.arBuffer. A deactivated set is parked in deActivatedDataSets and returns from
 * there.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Vuforia;
using Xunit;

public class DataSetTests : PlayerTest
{
    [Fact]
    public void ARSetIsDownloadedLoadedAndItsTargetsFitted()
    {
        StartAR();
        LoadSet();
        // A second set, with an object target, is loaded next to the image-target badge set so the
        // two kinds of target can be compared.
        LoadSet("toy_OT");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "DATASET", "badge.dat")));
        GameObject image = GameObject.Find("badge_video");
        Assert.NotNull(image.GetComponent<ImageTargetBehaviour>());
        Assert.NotNull(image.GetComponent<IdealTrackableEventHandler>());
        Assert.NotNull(image.GetComponent<TurnOffBehaviour>());
        GameObject toy = GameObject.Find("toy_OT_toy");
        Assert.NotNull(toy.GetComponent<ObjectTargetBehaviour>());
        Assert.NotNull(toy.GetComponent<IdealTrackableEventHandler>());
        // TurnOffBehaviour is expected on the image target only.
        Assert.Null(toy.GetComponent<TurnOffBehaviour>());
    }

    [Fact]
    public void FailedDownloadPutsTheSetBackInTheBuffer()
    {
        // This overrides the constructor's server before any download, pointing at a copy without
        // badge.dat, so that the badge download fails.
        Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + ServerWithout("download/AR/DATASET/badge.dat"));
        StartAR();
        Run("net NONE");
        LoadSet();
        Assert.Contains("badge数据集下载失败！", Out.ToString());
        // Exactly one entry is expected: the failed set's JSON path.
        Assert.EndsWith("badge.json", Singleton<IdealARBehaviour>.Instance.arBuffer.Single());
        Assert.Empty(Singleton<DataSetBehaviour>.Instance.activatedDataSets);
    }

    [Fact]
    public void DeactivatedSetComesBackFromTheCacheWithoutADownload()
    {
        StartAR();
        LoadSet();
        DataSetBehaviour sets = Singleton<DataSetBehaviour>.Instance;
        Run("send IdealAR DeActiveDataSet badge", "see badge");
        Assert.Contains("[Host] no tracked target badge", Out.ToString());
        Assert.True(sets.deActivatedDataSets.ContainsKey("badge"));
        LoadSet();
        // A single success message across both loads shows the second load came from the cache.
        Assert.Single(Regex.Matches(Out.ToString(), "数据集下载成功"));
        Assert.Empty(sets.deActivatedDataSets);
        Assert.True(TrackableBehaviour.See("badge", true));
        // A direct call deactivates the set the same way the sent message did.
        sets.DeActiveDataSet(sets.activatedDataSets["badge"]);
        Assert.True(sets.deActivatedDataSets.ContainsKey("badge"));
    }
}
