/*
 * Tests the audio controller's music source, its pool of effect sources and its volume setters. It
 * also tests small gameplay scripts, each created alone on a new GameObject by Spawn: bullet
 * motion, the diagonal drifting mover, the animation speed-up that destroys itself, the camera
 * viewport helpers and the single-instance asset controller. Each result is checked after a
 * counted number of 1/16 s frames.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : Fresh
{
    readonly AudioController _audio;

    public AudioTests()
    {
        Scene.LoadGame();
        _audio = AudioController.Instance;
    }

    /// <summary>
    /// Read again on each use, because playing effects adds sources; index 0 is the music source
    /// that exists from load.
    /// </summary>
    AudioSource[] Sources
    {
        get { return _audio.GetComponentsInChildren<AudioSource>(); }
    }

    /// <summary>
    /// The music source loops and ignores the listener volume. It is still playing the same clip
    /// after PlayBackgroundMusic and 90 s of frames. An explosion plays on a second source that is
    /// silent again 8 frames later.
    /// </summary>
    [Fact]
    public void MusicLoopsFromAwakeAndEffectsPlay()
    {
        AudioSource music = Sources.Single();
        Assert.True(music.loop && music.ignoreListenerVolume && music.isPlaying);
        AudioClip clip = music.clip;
        _audio.PlayBackgroundMusic();
        Run(90);
        Assert.True(music.isPlaying);
        Assert.Same(clip, music.clip);

        _audio.ExplosionSoundEffect();
        Assert.True(Sources[1].isPlaying);
        Run(0.5f);
        Assert.False(Sources[1].isPlaying);
    }

    /// <summary>
    /// Eleven germ deaths with none finished give 11 sources: the music plus ten for effects. After
    /// 8 frames all the effects have ended. The next two effects reuse the first idle sources,
    /// indices 1 and 2, without adding any, so three sources play, counting the music.
    /// </summary>
    [Fact]
    public void EffectPoolHoldsTenSourcesAndReusesIdleOnes()
    {
        for (int i = 0; i < 11; i++)
        {
            _audio.PlayGermDie();
        }
        Assert.Equal(11, Sources.Length);
        Assert.All(Sources, s => Assert.True(s.isPlaying));

        Run(0.5f);
        _audio.PlayDamage();
        _audio.PlayButtonClickSoundEffect();
        Assert.Equal(11, Sources.Length);
        Assert.Equal(3, Sources.Count(s => s.isPlaying));
        Assert.True(Sources[1].isPlaying && Sources[2].isPlaying);
    }

    /// <summary>
    /// A slider value of 0.5 maps to about 0.152 and 1 maps to 1. Music is set on its own source,
    /// since that source ignores the listener; effects go through AudioListener.volume.
    /// </summary>
    [Fact]
    public void VolumesFollowTheCurve()
    {
        _audio.SetBackgroundMusicVolume(0.5f);
        _audio.SetSoundEffectsVolume(0.5f);

        Assert.Equal(0.152f, Sources[0].volume, 3);
        Assert.Equal(0.152f, AudioListener.volume, 3);
        _audio.SetSoundEffectsVolume(1);
        Assert.Equal(1, AudioListener.volume);
    }
}

public class SmallScriptTests : Fresh
{
    /// <summary>
    /// Adds T to a new GameObject named after the type and placed at position, with no other
    /// components or parents.
    /// </summary>
    static T Spawn<T>(Vector3 position) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Direction (3, 4) is normalized to (0.6, 0.8), then times speed 4 times 0.5 s gives (1.2,
    /// 1.6). A zero direction leaves the bullet at the origin.
    /// </summary>
    [Theory]
    [InlineData(3, 4, 1.2f, 1.6f)]
    [InlineData(0, 0, 0, 0)]
    public void BulletMovesAlongItsDirectionAtItsSpeed(float dx, float dy, float x, float y)
    {
        var bullet = Spawn<BulletController>(Vector3.zero);
        Engine.SetField(bullet, "_speed", 4f);

        bullet.SetDirection(new Vector2(dx, dy));
        Run(0.5f);

        Assert.True(new Vector3(x, y, 0) == bullet.transform.position, bullet.transform.position.ToString());
    }

    /// <summary>
    /// After the first move the mover stays within 2 units of its start and keeps z. Once _timer
    /// falls below 1 it shakes within 0.3 of that point and then returns exactly to it. When _timer
    /// rises again a new move has begun.
    /// </summary>
    [Fact]
    public void DiagonalMoveDriftsEaseInOutAndShakesBeforeTheNextMove()
    {
        var mover = Spawn<DiagonalMove>(new Vector3(1, 1, -1));
        Engine.RunFrame(Frame);
        Run(1);
        Vector3 first = mover.transform.position;
        Assert.InRange(first.x, -1, 3);
        Assert.InRange(first.y, -1, 3);
        Assert.Equal(-1, first.z);

        while (Field<float>(mover, "_timer") >= 1)
        {
            Engine.RunFrame(Frame);
        }
        Run(0.25f);
        Assert.NotEqual(first, mover.transform.position);
        Assert.InRange(Vector3.Distance(first, mover.transform.position), 0, 0.3f);
        Run(0.3f);
        Assert.Equal(first, mover.transform.position);

        float timer;
        do
        {
            timer = Field<float>(mover, "_timer");
            Engine.RunFrame(Frame);
        }
        while (Field<float>(mover, "_timer") < timer);
        // The move advanced one frame already in the frame that started it.
        Run(0.25f - Frame);
        Vector3 quarter = mover.transform.position;
        Run(0.75f);
        Vector3 second = mover.transform.position;
        Assert.InRange(second.x - first.x, -2, 2);
        Assert.InRange(second.y - first.y, -2, 2);
        // At a quarter of the 1 s move it has covered 0.125 of the distance, which is 2 times 0.25
        // squared, the first half of a quadratic ease-in-out.
        Assert.Equal(0.125f, (quarter.x - first.x) / (second.x - first.x), 3);
        Assert.Equal(0.125f, (quarter.y - first.y) / (second.y - first.y), 3);
    }

    /// <summary>
    /// The first frame sets the speed to 2. The animator survives 8 frames (0.5 s) and is destroyed
    /// on the 9th (0.5625 s); == null sees the destroyed object.
    /// </summary>
    [Fact]
    public void AnimationSpeedDoublesThenDies()
    {
        var animator = Spawn<Animator>(Vector3.zero);
        animator.gameObject.AddComponent<AnimationSpeed>();

        Engine.RunFrame(Frame);
        Assert.Equal(2, animator.speed);
        Run(0.4375f);
        Assert.False(animator == null);
        Engine.RunFrame(Frame);
        Assert.True(animator == null);
    }

    /// <summary>
    /// The expected points come from an orthographic half-height of 5 around y 1, giving top 6 and
    /// bottom -4. The half-width is w = 5 times 1920/1080, and z is -10 plus the 0.3 near plane. In
    /// perspective the half-height at the near plane is h = 0.3 times tan 30 degrees.
    /// </summary>
    [Fact]
    public void CameraExtensionGivesViewportPointsAtTheNearPlane()
    {
        var camera = Spawn<Camera>(new Vector3(2, 1, -10));
        float w = 5 * 1920 / 1080f;
        Func<Camera, Vector3>[] methods =
        {
            CameraExtension.ViewportTopLeftToWorldPoint, CameraExtension.ViewportTopRightToWorldPoint,
            CameraExtension.ViewportBottomRightToWorldPoint, CameraExtension.ViewportBottomLeftToWorldPoint,
            CameraExtension.ViewportMiddleTopToWorldPoint, CameraExtension.ViewportMiddleRightToWorldPoint,
            CameraExtension.ViewportMiddleBottomToWorldPoint, CameraExtension.ViewportMiddleLeftToWorldPoint,
        };
        Vector3[] expected =
        {
            new Vector3(2 - w, 6, -9.7f), new Vector3(2 + w, 6, -9.7f), new Vector3(2 + w, -4, -9.7f),
            new Vector3(2 - w, -4, -9.7f), new Vector3(2, 6, -9.7f), new Vector3(2 + w, 1, -9.7f),
            new Vector3(2, -4, -9.7f), new Vector3(2 - w, 1, -9.7f),
        };

        Assert.Equal(expected, methods.Select(m => m(camera)));
        camera.orthographic = false;
        float h = 0.3f * (float)Math.Tan(Math.PI / 6);
        Assert.Equal(new Vector3(2 + h * 1920 / 1080f, 1 + h, -9.7f), camera.ViewportTopRightToWorldPoint());
    }

    /// <summary>
    /// The first controller to run its frame becomes Instance and keeps the asset with its default
    /// field values. The second destroys its own GameObject on that frame.
    /// </summary>
    [Fact]
    public void FirstAssetControllerHoldsTheAssetAndASecondRemovesItself()
    {
        var first = Spawn<AssetController>(Vector3.zero);
        first.CreatureExampleAsset = ScriptableObject.CreateInstance<CreatureExampleAsset>();
        var second = Spawn<AssetController>(Vector3.zero);
        Engine.RunFrame(Frame);

        Assert.Same(first, AssetController.Instance);
        Assert.Equal("Frank", AssetController.Instance.CreatureExampleAsset.Name);
        Assert.Equal(1, AssetController.Instance.CreatureExampleAsset.Level);
        Assert.Equal(0.25f, AssetController.Instance.CreatureExampleAsset.SpawnProbability);
        Assert.True(second.gameObject == null);
        Assert.False(first.gameObject == null);
    }
}
