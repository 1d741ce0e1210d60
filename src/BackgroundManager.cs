using System.Collections;
using UnityEngine;

/// <summary>
/// Background scaling space battle effect.
/// </summary>
public class BackgroundManager : MonoBehaviour
{
    /// <summary>
    /// The new background game object.
    /// </summary>
    public GameObject newBackground;
    /// <summary>
    /// The stars particle system in base space.
    /// </summary>
    public ParticleSystem stars;
    /// <summary>
    /// The stars tail particle system.
    /// </summary>
    public ParticleSystem starsTail;
    /// <summary>
    /// The asteroids particle system in base space.
    /// </summary>
    public ParticleSystem asteroids;
    /// <summary>
    /// The default scaling speed.
    /// </summary>
    private float defaultSpeed = 0.03f;
    /// <summary>
    /// The first rim movement speed.
    /// </summary>
    private float firstRimSpeed;
    /// <summary>
    /// The rims scale components.
    /// </summary>
    private Component[] rimScale;

    /// <summary>
    /// Disable debris effect.
    /// </summary>
    void Awake()
    {
        this.newBackground.SetActive(true);
        this.stars.gameObject.SetActive(false);
        this.asteroids.gameObject.SetActive(false);
        // Cached once; rims added under newBackground later are not scaled.
        this.rimScale = this.newBackground.GetComponentsInChildren<SpaceRimScale>();
        this.SetRimScaleSpeed(this.defaultSpeed);
    }

    /// <summary>
    /// Set the rim scale speed.
    /// </summary>
    /// <param name="speed">Scale speed.</param>
    void SetRimScaleSpeed(float speed)
    {
        foreach (SpaceRimScale rimScaleComponent in this.rimScale)
        {
            if (rimScaleComponent.name.Contains("2"))
            {
                // Rims named with "2" run at two thirds, e.g. 0.03 becomes 0.0198.
                rimScaleComponent.scaleFactor = speed * 0.66f;
            }
            else
            {
                rimScaleComponent.scaleFactor = speed;
            }
        }
    }

    /// <summary>
    /// Do a single space zoom effect with scale and rotation.
    /// </summary>
    /// <param name="firstRimSpeed">First rim speed.</param>
    /// <param name="secondRimSpeed">Second rim speed.</param>
    /// <param name="acceleration">Acceleration in seconds.</param>
    /// <param name="temporary">If set to <c>true</c> temporary keep effect for 1 second, than back to default.</param>
    public void Zoom(float firstRimSpeed, float secondRimSpeed, float acceleration, bool temporary)
    {
        // Cancels running scalings, including return trips, so each rim eases from its current
        // factor.
        this.StopAllCoroutines();
        this.stars.gameObject.SetActive(true);
        this.asteroids.gameObject.SetActive(true);

        foreach (SpaceRimScale rimScaleComponent in this.rimScale)
        {
            if (rimScaleComponent.name.Contains("2"))
            {
                this.StartCoroutine(this.Scaling(rimScaleComponent, rimScaleComponent.scaleFactor, firstRimSpeed, acceleration, temporary));
            }
            else
            {
                this.StartCoroutine(this.Scaling(rimScaleComponent, rimScaleComponent.scaleFactor, secondRimSpeed, acceleration, temporary));
            }
        }
    }

    /// <summary>
    /// Scale background rim with specified acceleration.
    /// </summary>
    /// <returns>The coroutine.</returns>
    IEnumerator Scaling(SpaceRimScale target, float source, float destination, float acceleration, bool temporary)
    {
        var startTime = Time.time;
        var particleRenderer = (ParticleSystemRenderer)this.starsTail.renderer;

        if (temporary)
        {
            // Temporary zooms stretch star tails; only the temporary path sets them back to 0.1.
            particleRenderer.velocityScale = 0.5f;
        }

        // Acceleration is the duration in seconds; zero or less jumps straight to destination.
        while (Time.time < startTime + acceleration)
        {
            // E.g. source 0.03, destination 0.3, acceleration 2: after 1 s the factor is 0.165.
            target.scaleFactor = Mathf.Lerp(source, destination, (Time.time - startTime) / acceleration);
            yield return null;
        }

        // The last frame's fraction is below 1, so the exact target is set here.
        target.scaleFactor = destination;


        if (temporary)
        {
            // The return trip starts at once and passes false so it does not repeat; the tail
            // stays stretched for 1 s.
            this.StartCoroutine(this.Scaling(target, target.scaleFactor, source, acceleration, false));
            yield return new WaitForSeconds(1f);
            particleRenderer.velocityScale = 0.1f;
        }
    }

    /// <summary>
    /// Stop zooming animation and roll back to default state.
    /// </summary>
    public void Stop()
    {
        // Snaps straight back to default speeds without easing.
        StopAllCoroutines();
        this.stars.gameObject.SetActive(false);
        this.asteroids.gameObject.SetActive(false);
        this.SetRimScaleSpeed(this.defaultSpeed);
    }
}
