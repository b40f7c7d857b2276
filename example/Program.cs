/*
 * Runs two scenes in turn. It loads the game scene, starts a round through the generator and steps
 * 96 frames, printing the timer text only when it changes. It then counts the generator's direct
 * children by name and reports the player. Finally it resets the engine, loads a 1920x1080
 * joystick scene, presses at the centre of the joystick background, drags through three offsets
 * and releases, printing both axis values after each step.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Starts a round the way the game's UI does (EnemyGenerator.GenerateGame) and runs frames on
/// the stand-in engine, printing the countdown and what was spawned; then drags a PowerJoystick.
/// </summary>
static class Program
{
    /// <summary>
    /// One sixteenth of a second per step, so the 6 * 16 iterations of the loop below add up to 6
    /// seconds.
    /// </summary>
    const float Frame = 1 / 16f;

    static void Main()
    {
        Scene game = Scene.LoadGame();
        game.Generator.GenerateGame();
        // The last text printed; it starts as null, so the first non-null text prints, and after
        // that a line prints only when the text changes.
        string shown = null;
        for (int frame = 0; frame < 6 * 16; frame++)
        {
            string text = game.TimerText.gameObject.activeSelf ? game.TimerText.text : "(hidden)";
            if (text != shown)
            {
                Console.WriteLine("t={0,5:0.00}s  timer: {1}", Time.time, text);
                shown = text;
            }
            Engine.RunFrame(Frame);
        }

        // Enumerating a Transform yields only its direct children, so objects nested deeper under
        // the generator are not counted.
        Transform[] spawned = game.Generator.transform.Cast<Transform>().ToArray();
        Console.WriteLine("spawned {0} objects:", spawned.Length);
        foreach (var group in spawned.GroupBy(t => t.name))
        {
            Console.WriteLine("  {0,2} x {1}", group.Count(), group.Key);
        }
        var player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        Console.WriteLine("player at {0}, HP {1}", player.transform.position, player.GetHP());

        Engine.Reset();
        Scene pad = Scene.LoadJoystick(1920, 1080);
        Engine.RunFrame(Frame);
        RectTransform background = pad.Joystick.joystickRectTransform;
        Vector2 centre = (Vector2)background.position + background.rect.center;
        var pointer = new PointerEventData(EventSystem.current) { position = centre };
        pad.Joystick.OnPointerDown(pointer);
        // The third offset, (300, 300), reaches much further from the centre than the first two.
        foreach (Vector2 offset in new[] { new Vector2(40, 0), new Vector2(0, -80), new Vector2(300, 300) })
        {
            pointer.position = centre + offset;
            pad.Joystick.OnDrag(pointer);
            Engine.RunFrame(Frame);
            Console.WriteLine("drag {0}: horizontal {1:0.00}, vertical {2:0.00}", offset,
                pad.Joystick.GetHorizontalAxisValue(), pad.Joystick.GetVerticalAxisValue());
        }
        pad.Joystick.OnPointerUp(pointer);
        Console.WriteLine("release: horizontal {0:0.00}, vertical {1:0.00}",
            pad.Joystick.GetHorizontalAxisValue(), pad.Joystick.GetVerticalAxisValue());
    }
}
