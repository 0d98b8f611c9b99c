/*
 * Wraps one level object so callers can switch it between named states, where each state chooses
 * an animation or a placeholder plus an optional sound. Init must run before anything else,
 * because it adds the SwfWrapper and AudioComponent that every later call goes through. Init also
 * gives each new entity a depth one below the previous one.
 */
using System.Linq;
using UnityEngine;

public class CustomEntityComponent : MonoBehaviour
{
    public ObjectWithStates objectWithStates;
    public SwfWrapper wrapper;
    public AudioComponent audioPlayer;

    /// <summary>
    /// Shared by every instance and only decremented here, so the order of creation sets depth: the
    /// first entity initialised gets z 0, the second -1, the third -2.
    /// </summary>
    public static float z = 0;

    public void Init(ObjectWithStates objectWithStates)
    {
        this.objectWithStates = objectWithStates;
        wrapper = gameObject.AddComponent<SwfWrapper>();
        wrapper.Init();
        audioPlayer = gameObject.AddComponent<AudioComponent>();

        transform.position = new Vector3(transform.position.x, transform.position.y, z);
        z--;
    }

    public void SetState(string stateName, WrapMode mode = WrapMode.Loop, bool isPlayFromRandomFrame = false, bool playSound = true, bool isPlayImmediatly = true)
    {
        // The first state with a matching name wins. An unknown name only logs and leaves the
        // current animation and sound untouched.
        var state = objectWithStates.states.ToList().Find(c => c.name == stateName);
        if (state == null)
        {
            Debug.LogError("State could not be fount: " + stateName);
        }
        else
        {
            // Ids the resource loader knows as animations play from their label; any other id goes
            // to SetPlaceholder instead.
            if (Holder.ResourceLoader.IsAnimation(state.animation.id))
            {
                wrapper.Play(state.animation.id, state.animation.label, isPlayImmediatly, isPlayFromRandomFrame, mode);
            }
            else
            {
                wrapper.SetPlaceholder(state.animation.id);
            }

            if (!string.IsNullOrEmpty(state.sound) && playSound)
            {
                audioPlayer.Play(state.sound, false);
            }
        }
    }

    public void SetNewObjectWithStates(ObjectWithStates objectWithStates)
    {
        this.objectWithStates = objectWithStates;
    }

    public string GetCurrentLabelName()
    {
        return wrapper.swfAnimation.LabelName;
    }
    
    public float GetLabelDuration(string name)
    {
        return wrapper.swfAnimation.GetLabelDuration(name);
    }
    
    public float GetCurrentLabelDuration()
    {
        return GetLabelDuration(GetCurrentLabelName());
    }

    public void SetText(string text)
    {
        wrapper.SetText(text);
    }

    public Texture2D GetTextureWithText(string text)
    {
        // Empty text yields null, which ApplyTexture ignores, so the two calls can be chained
        // without a check.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        return wrapper.TextureWithText(text);
    }

    public void ApplyTexture(Texture2D textTexture)
    {
        if (textTexture != null)
        {
            wrapper.ApplyTexture(textTexture);
        }
    }
}
