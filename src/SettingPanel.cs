/*
 * A settings popup with sound, haptic and music toggles stored on gm.account as 0 or 1. Each
 * toggle flips its account value and redraws its switch, and init sets each switch from whether
 * the stored value is exactly 1. Tapping the description label more than five times opens
 * DebugPanel when openDebug is on.
 */
using TMPro;
using UnityEngine;

public class SettingPanel : BasePanel
{
    GameObject btn_close;

    Animation panelAni;
    OnOffBtn sound,vibrate,music;
    GameObject btn_sound, btn_vibrate,btn_music;
    GameObject btn_debug;
    int clickCount;

    public override void init()
    {
        base.init();
        btn_close = SMTool.click(gameObject, "Exit Button", close, ButtonSoundType.Click);
        panelAni = SMTool.Find<Animation>(gameObject, "Content");
        sound = SMTool.Find<OnOffBtn>(gameObject, "ToggleView_Sound");
        btn_sound = SMTool.click(sound.gameObject,"ButtonToggle",soundClick, ButtonSoundType.Click);
        vibrate = SMTool.Find<OnOffBtn>(gameObject, "ToggleView_Haptic");
        btn_vibrate = SMTool.click(vibrate.gameObject, "ButtonToggle", vibrateClick, ButtonSoundType.Click);
        music = SMTool.Find<OnOffBtn>(gameObject, "ToggleView_Music");
        btn_music = SMTool.click(music.gameObject, "ButtonToggle", musicClick, ButtonSoundType.Click);
        btn_debug = SMTool.click(gameObject,"Description_T",debugClick, ButtonSoundType.Click);
        sound.init(gm.account.soundVolume==1);
        vibrate.init(gm.account.isVibrate == 1);
        music.init(gm.account.musicVolume == 1);

    }

    /// <summary>
    /// clickCount is a field that is never reset, so taps add up across openings; the sixth tap and
    /// each later one open DebugPanel.
    /// </summary>
    private async void debugClick(){
        if(!FactorManager.Instance.openDebug)return;
        clickCount++;
        if(clickCount > 5){
            sm.ui.openPanel2<DebugPanel>();
            hide(0.5f);
        }

    }

    void soundClick() {
        // A value above 0.5 counts as on, so any stored value snaps to 0 or 1; e.g. 0.7 becomes 0.
        if (gm.account.soundVolume > 0.5f) gm.account.soundVolume = 0;
        else gm.account.soundVolume = 1;
        sound.reset(gm.account.soundVolume == 1);
    }

    void musicClick() {
        if (gm.account.musicVolume > 0.5f) gm.account.musicVolume = 0;
        else gm.account.musicVolume = 1;
        // The music setting must mute or unmute the looping source now; sound and vibrate are read
        // when used.
        sm.audio.setBGMVolume();
        music.reset(gm.account.musicVolume == 1);
    }

    void vibrateClick() {
        if (gm.account.isVibrate > 0.5f) gm.account.isVibrate = 0;
        else gm.account.isVibrate = 1;
        vibrate.reset(gm.account.isVibrate == 1);
    }

    public override void show()
    {
        base.show();
        panelAni.Play("OpenPanel");
    }

    /// <summary>
    /// The close animation and the 0.5 s hide start together.
    /// </summary>
    public void close() {
        hide(0.5f);
        panelAni.Play("ClosePanel");
    }
}
