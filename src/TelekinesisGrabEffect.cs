/*
 * Draws a grab beam as particles placed along a quadratic Bezier curve from the camera to the grab
 * point and jittered by Perlin noise. A lightning sound stays unmuted while the effect exists.
 * SetGrabPositions sets the curve's ends and control point, and Update repositions the emitted
 * particles along it every frame.
 */
using UnityEngine;
using Solbezo;

public class TelekinesisGrabEffect : GrabHelper {

    public int NumParticles;
    public float ParticleSize;

    public ParticleSystem Particles;

    public float Speed;
    public float Scale;

    AudioSource audio;

    // perlin noise
    Perlin noise;

    Vector3 end1;
    Vector3 end2;
    Vector3 control;

    /// <summary>
    /// Holds 300 particles. GetParticles returns at most that many, so any particles beyond 300 are
    /// not repositioned.
    /// </summary>
    ParticleSystem.Particle[] particleData = new ParticleSystem.Particle[3 * 100];

    public override void Start() {
        Particles.Emit(NumParticles);
        audio = GameObject.Find("Lightning Audio").GetComponent<AudioSource>();
        audio.mute = false;
    }

    public void OnDestroy() {
        audio.mute = true;
    }

    public override void SetGrabPositions(Vector3 position, Vector3 targetPosition, Vector3 cameraPosition) {
        transform.position = position;

        end1 = cameraPosition;
        end2 = position;
        // The control point sits 60% of the way from the camera to the grab point and is shifted
        // by the target's offset, so the beam bows toward the target.
        control = Vector3.Lerp(cameraPosition, position, 0.6f) + (targetPosition - position);
    }

	public void Update() {
        if (noise == null) {
            noise = new Perlin();
        }

        float t = Time.time * Speed * 0.1365143f;
        float t2 = Time.time * Speed * 1.21688f;
        float t3 = Time.time * Speed * 2.5564f;

        int count = Particles.GetParticles(particleData);
        for (int i = 0; i < count; i++) {
            float idxLerp = ((float)i) / (count - 1);

            var pos = BezierCurve(idxLerp);

            Vector3 noiseEffect = new Vector3(
                noise.Noise(t + pos.x, t + pos.y, t + pos.z),
                noise.Noise(t2 + pos.x, t2 + pos.y, t2 + pos.z),
                noise.Noise(t3 + pos.x, t3 + pos.y, t3 + pos.z));
            pos += noiseEffect * Scale * NoiseEffectFunc(idxLerp);
            particleData[i].position = pos;

            // Particle size grows from half of ParticleSize at the camera end to full size at the
            // grab end.
            particleData[i].size = (idxLerp * 0.5f + 0.5f) * ParticleSize;
        }
        Particles.SetParticles(particleData, count);

	}

    Vector3 BezierCurve(float t) {
        float oneMinusT = 1f - t;
        return oneMinusT * oneMinusT * end1 + 2f * oneMinusT * t * control + t * t * end2;
    }

    /// <summary>
    /// The noise weight rises from 0 at t=0 to 1 at t=0.8, then falls to 0 at t=1 (t=0.9 gives
    /// 0.5), which keeps both ends of the beam steady.
    /// </summary>
    float NoiseEffectFunc(float t) {
        if (t < 0.8) {
            return t / 0.8f;
        } else {
            return 1.0f - ((t - 0.8f) * 5);
        }
    }

}
