// Jobs 28 to 32: the visual scripts in the app's scene, driven by its commands.
using TMPro;
using UnityEngine;
using Xunit;

public class VisualScriptTests
{
    [Fact]
    public void Job28_WaveText()
    {
        InProcessApp app = new InProcessApp();
        app.Run("wait 1");

        TMP_Text title = GameObject.Find("Title").GetComponent<TMP_Text>();
        Vector3[] shown = title.shownMesh.vertices;
        for (int i = 0; i < title.text.Length; i++)
        {
            // Spaces keep y at 0. Any other character's first vertex follows sin(time + i·0.1)·5:
            // at time 1 and i 10, sin(2)·5 ≈ 4.546.
            float expected = title.text[i] == ' ' ? 0f : Mathf.Sin(Time.time + i * 0.1f) * 5f;
            Assert.Equal(expected, shown[i * 4].y, 3);
            // The second vertex of each character's quad must sit 20 above the first.
            Assert.Equal(shown[i * 4].y - 0f, shown[i * 4 + 1].y - 20f, 3);
        }
    }

    [Fact]
    public void Job29_PsxCamera()
    {
        InProcessApp app = new InProcessApp();
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 start = camera.position;

        // One second of UpArrow moves the camera about 0.5 along z. Two seconds of D move it about
        // 1.0 along x, so both give 0.5 a second, with y unchanged.
        app.Run("hold UpArrow 1", "hold D 2");

        Assert.Equal(start.y, camera.position.y, 3);
        Assert.InRange(camera.position.z - start.z, 0.45f, 0.55f);
        Assert.InRange(camera.position.x - start.x, 0.95f, 1.05f);
    }

    [Fact]
    public void Job30_FloatingOrb()
    {
        InProcessApp app = new InProcessApp();
        app.Run("wait 2.5");

        Transform orb = GameObject.Find("SpookyOrb").transform;
        // The height is Lerp(1, 2, (sin(0.65t) + 1) / 2), so it stays between 1 and 2. At t 2.5,
        // sin(1.625) ≈ 0.9985, which gives y ≈ 1.999.
        Assert.Equal(Mathf.Lerp(1f, 2f, (Mathf.Sin(Time.time * 0.65f) + 1f) * 0.5f), orb.position.y, 3);
        // The orb turns 45 degrees a second, so at 2.5 seconds y is 112.5.
        Assert.Equal(45f * Time.time, orb.eulerAngles.y, 0);
    }

    [Fact]
    public void Job31_Wheel()
    {
        InProcessApp app = new InProcessApp();
        GameObject wheel = GameObject.Find("Wheel");

        app.Run("hold UpArrow 0.5");
        float spin = wheel.GetComponent<Rigidbody>().angularVelocity.x;
        // Half a second of UpArrow gives a spin of about -10 on x. _MotionAmount is -spin/100,
        // about 0.1.
        Assert.InRange(spin, -10.5f, -9.5f);
        Assert.Equal(-spin / 100f, wheel.GetComponent<Renderer>().material.floats["_MotionAmount"], 2);

        app.Run("hold UpArrow 2");
        // Holding longer keeps _MotionAmount at 0.25, and holding the reverse way gives -0.25.
        Assert.Equal(0.25f, wheel.GetComponent<Renderer>().material.floats["_MotionAmount"]);

        app.Run("hold DownArrow 5");
        Assert.True(wheel.GetComponent<Rigidbody>().angularVelocity.x > 0);
        Assert.Equal(-0.25f, wheel.GetComponent<Renderer>().material.floats["_MotionAmount"]);
    }

    [Fact]
    public void Job32_Lighthouse()
    {
        InProcessApp app = new InProcessApp();
        Transform lighthouse = GameObject.Find("Lighthouse").transform;
        float start = Time.time;

        app.Run("wait 2");

        // The lighthouse turns 40 degrees a second, so two seconds give 80.
        Assert.Equal(40f * (Time.time - start), lighthouse.eulerAngles.y, 0);
    }
}
