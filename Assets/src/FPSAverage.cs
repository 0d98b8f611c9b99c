/*
 * Skips the first five seconds, keeping any overshoot in totalTime, then adds up elapsed time and
 * counts Update calls.
 */
using UnityEngine;

public class FPSAverage : MonoBehaviour
{
  const float startingTime = 5;
  float totalTime;
  int updatesCount;
  bool started;
  void Update()
  {
    totalTime += Time.deltaTime;
    if (!started && totalTime > startingTime)
    {
      totalTime -= startingTime;
      started = true;
    }
    if (started)
    {
      ++updatesCount;
    }
  }
}
