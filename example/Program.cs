// Does the engine's part: builds the scene, sends the moves from standard input, plays the frames.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

ControlPoint point = new GameObject("ControlPoint").AddComponent<ControlPoint>();
// SetField fills private serialized fields as the Inspector would.
point.SetField("m_AnimationTransform", point.transform);
point.SetField("candyExplosionEffect", point.gameObject.AddComponent<ParticleSystem>());
TextMeshProUGUI text = new GameObject("CountdownText").AddComponent<TextMeshProUGUI>();
text.gameObject.SetActive(false);
new GameObject("Canvas").AddComponent<CountdownTimerUI>().countdownText = text;
GameStatusSound music = new GameObject("Music").AddComponent<GameStatusSound>();
music.gameStatus = GameManager.GameStatus.Playing;
music.audioSource = music.gameObject.AddComponent<AudioSource>();
// AddComponent sends Awake and OnEnable before returning, so the control point is set only after
// them and first seen by Start on the first Engine.Step.
new GameObject("GameManager").AddComponent<GameManager>().SetField("m_ControlPoint", point);

string status = "", progress = "none";
GameManager.GameStatusChanged += (sender, newStatus) => status = newStatus.ToString();
point.OnControlPointCaptureProgress += (player, done) => progress = $"{player.name} {done:0%}";
Dictionary<string, Collider2D> players = new();
// Each line reads time, enter or exit, name, as in 1.5 enter red; any word but enter means exit.
string[] move = Console.ReadLine()?.Split(' ');

// 36000 frames at 60 per second cap the run at ten minutes.
for (int frame = 1; frame <= 36000 && status != "GameOver"; frame++)
{
    float time = frame / 60f;
    // Moves must come in time order: every move due by this frame is sent before it steps, and
    // reading pauses at the first later one.
    for (; move != null && float.Parse(move[0]) <= time; move = Console.ReadLine()?.Split(' '))
    {
        if (!players.TryGetValue(move[2], out Collider2D player))
        {
            players[move[2]] = player = new GameObject(move[2]).AddComponent<Collider2D>();
            player.gameObject.AddComponent<PlayerController>();
        }
        point.SendMessage(move[1] == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D", player);
    }
    Engine.Step(1 / 60f);
    // Prints twice a second and on the last frame.
    if (frame % 30 == 0 || status == "GameOver")
        Console.WriteLine($"{time:0.0}s {status} text={(text.gameObject.activeSelf ? text.text : "hidden")}" +
            $" z={point.transform.eulerAngles.z} capture={progress} music={music.audioSource.isPlaying}");
}
