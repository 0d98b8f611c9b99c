/*
 * Groups asteroids into a wave of a fixed length and hands out the first asteroid that has not yet
 * collided. The asteroid whose addition fills the wave is flagged active, and StopAsteroids halts
 * every asteroid's movement.
 */
using System.Collections.Generic;
using System.Linq;

public class SpaceAsteroidsWave
{
    public List<SpaceShooterAsteroid> asteroids = new List<SpaceShooterAsteroid> ();
    private int length;
    public bool lastInLevel;

    public SpaceAsteroidsWave (int length)
    {
        this.length = length;
    }

    public SpaceShooterAsteroid CurrentAsteroid
    {
        get {
            return asteroids.FirstOrDefault (a => !a.Collided);
        }
    }

    public void AddAsteroid (SpaceShooterAsteroid asteroid)
    {
        asteroid.Wave = this;
        asteroids.Add (asteroid);

        // Only the asteroid that makes the count equal length is flagged; with length 3 that is
        // the third one added, and any added after that stays unflagged.
        if (asteroids.Count == length) {
            asteroid.SetActive (true);
        }
    }

    public void StopAsteroids ()
    {
        foreach ( var asteroid in asteroids ) {
            asteroid.Stop ();
        }
    }
}
