/*
 * Toggles the music's mute state and shows the matching sprite. The click sound plays only when
 * turning sound back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteButton : MonoBehaviour {

    public void ChangeState()
    {
        Music.mute = !Music.mute;
        if(!Music.mute)
        {
            ImageObject.sprite = AudioONImage;
            ClickSound.Play();
        }
        else
        {
            ImageObject.sprite = AudioOFFImage;
        }
    }
    public Image ImageObject;//заменить изображение

    public Sprite AudioONImage; //спрайт кнопки кода звук вкл
    public Sprite AudioOFFImage; //выкл
    public AudioSource Music;
    public AudioSource ClickSound;

}
