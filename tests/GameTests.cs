/*
 * Tests build scenes through the engine stub, step frames with Play and check what the scripts
 * expose; players enter and leave the point through SendMessage, as the physics engine would call
 * it.
 */
using TMPro;
using UnityEngine;
using Xunit;

// One class, so that one test runs at a time: the engine's state is static.
public class GameTests
{
    static void Play(float seconds)
    {
        // Steps of 10 ms; starting half a step in keeps float drift from adding or losing a frame,
        // so 0.2 s gives exactly 20 steps.
        for (float time = 0.005f; time < seconds; time += 0.01f) Engine.Step(0.01f);
    }

    static ControlPoint NewControlPoint()
    {
        ControlPoint point = new GameObject("Point").AddComponent<ControlPoint>();
        point.SetField("m_AnimationTransform", point.transform);
        point.SetField("candyExplosionEffect", point.gameObject.AddComponent<ParticleSystem>());
        point.SetField("captureTime", 1f);
        return point;
    }

    static Collider2D NewPlayer()
    {
        Collider2D collider = new GameObject("Player").AddComponent<Collider2D>();
        collider.gameObject.AddComponent<PlayerController>();
        return collider;
    }

    [Fact]
    public void ControlPointJigglesInALoop()
    {
        Transform candy = NewControlPoint().transform;
        Play(0.2f);
        Assert.Equal(5, candy.eulerAngles.z);
        Play(0.4f);
        Assert.Equal(0, candy.eulerAngles.z);
        // Times add up to 0.2, 0.6 and 1.75 s, so z back at 5 at 1.75 s shows the jiggle repeats.
        Play(1.15f);
        Assert.Equal(5, candy.eulerAngles.z);
    }

    [Fact]
    public void RoundCountsDownPlaysMusicAndEndsWhenCaptured()
    {
        ControlPoint point = NewControlPoint();
        TextMeshProUGUI text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        text.gameObject.SetActive(false);
        new GameObject("Canvas").AddComponent<CountdownTimerUI>().countdownText = text;
        GameStatusSound sound = new GameObject("Music").AddComponent<GameStatusSound>();
        sound.gameStatus = GameManager.GameStatus.Playing;
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.gameObject.SetActive(false);
        new GameObject("Manager").AddComponent<GameManager>().SetField("m_ControlPoint", point);
        GameManager.GameStatus status = GameManager.GameStatus.Playing;
        GameManager.GameStatusChanged += (sender, newStatus) => status = newStatus;
        string Shown() => text.gameObject.activeSelf ? text.text : "hidden";

        // Each value is checked in the middle of a 1.5 s stretch, away from the moments the text
        // changes; hidden is expected 6.1 s in.
        foreach (string expected in new[] { "3", "2", "1", "Go!" })
        {
            Play(0.75f);
            Assert.Equal(expected, Shown());
            Play(0.75f);
        }
        Play(0.1f);
        Assert.Equal("hidden", Shown());
        Assert.True(sound.audioSource.isPlaying);

        // With captureTime 1, 1.1 s of a lone player is expected to end the round and stop the
        // music.
        point.SendMessage("OnTriggerEnter2D", NewPlayer());
        Play(1.1f);
        Assert.Equal(GameManager.GameStatus.GameOver, status);
        Assert.False(sound.audioSource.isPlaying);

        // A second manager on the same point is expected to count down again from 3.
        new GameObject("Manager").AddComponent<GameManager>().SetField("m_ControlPoint", point);
        Play(0.75f);
        Assert.Equal("3", Shown());
    }

    [Fact]
    public void LonePlayerCapturesAndPausesWhileTheZoneIsShared()
    {
        ControlPoint point = NewControlPoint();
        PlayerController captor = null;
        point.OnControlPointCaptured += player => captor = player;
        Collider2D red = NewPlayer(), blue = NewPlayer();

        point.SendMessage("OnTriggerEnter2D", red);
        Play(0.3f);
        point.SendMessage("OnTriggerEnter2D", new GameObject("Wall").AddComponent<Collider2D>());
        Play(0.2f);
        point.SendMessage("OnTriggerEnter2D", blue);
        Play(2f);
        Assert.Null(captor);
        point.SendMessage("OnTriggerExit2D", blue);
        Play(0.4f);
        // Red held 0.3 + 0.2 = 0.5 s before blue came, and nothing counted during the 2 s shared;
        // 0.4 s alone makes 0.9 s, short of 1, and 0.2 s more reaches 1.1 s.
        Assert.Null(captor);
        Play(0.2f);
        Assert.Same(red.GetComponent<PlayerController>(), captor);
    }

    [Fact]
    public void ProgressStartsOverAfterLeavingWhenResetIsSet()
    {
        ControlPoint point = NewControlPoint();
        point.SetField("m_ResetsWhenPlayerLeaves", true);
        int captures = 0;
        point.OnControlPointCaptured += player => captures++;
        Collider2D red = NewPlayer();

        point.SendMessage("OnTriggerEnter2D", red);
        Play(0.6f);
        point.SendMessage("OnTriggerExit2D", red);
        Play(0.5f);
        point.SendMessage("OnTriggerEnter2D", red);
        point.SendMessage("OnTriggerEnter2D", red);
        Play(0.6f);
        // Had progress kept the first 0.6 s, the next 0.6 s would already capture, so zero
        // captures here shows it restarted on leaving.
        Assert.Equal(0, captures);
        Play(0.5f);
        Assert.Equal(1, captures);
    }
}
