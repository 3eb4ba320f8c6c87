/*
 * Inspector-filled data for one actor: avatar body transform, a name, voice clips and one sprite
 * array per emotion. Its Start and Update are empty, so other scripts only read these fields;
 * characterSelect assigns one as each dialogue's actor1.
 */
using UnityEngine;

public class actorHandler : MonoBehaviour
{
    public Transform avatarBody;
    public string actorName;
    public Emotions emotions;

    public AudioClip[] voiceClips;

    [System.Serializable]
    public enum Emotion
    {
        Neutral, Happy, Sad, Angry, Scared, Surprised
    }

    [System.Serializable]
    public class Emotions
    {
        public Sprite[] defaultSprites;
        public Sprite[] happySprites;
        public Sprite[] sadSprites;
        public Sprite[] angrySprites;
        public Sprite[] scaredSprites;
        public Sprite[] surprisedSprites;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
