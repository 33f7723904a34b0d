using System.Collections.Generic;
using UnityEngine;

// On the landing site's trigger collider: the rocket stands on the site while both legs are in it.
public class LandingSiteTriggerScript : MonoBehaviour
{
    List<Collider2D> legsOnSite = new List<Collider2D>();
    bool standing = false;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("rocketLeg") && !legsOnSite.Contains(other))
            legsOnSite.Add(other);
        UpdateStanding();
    }

    void OnTriggerExit2D(Collider2D other)
    {
        legsOnSite.Remove(other);
        UpdateStanding();
    }

    void UpdateStanding()
    {
        // Legs of a destroyed rocket drop out here.
        legsOnSite.RemoveAll(c => c == null);
        bool onSite = legsOnSite.Count >= 2;
        RocketScript rocket = GameController.instance.rocket;
        if (onSite != standing && rocket != null)
        {
            standing = onSite;
            rocket.TriggerLandingProgressBar(onSite);
        }
    }
}
