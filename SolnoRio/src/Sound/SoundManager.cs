/*
 * Loads sound effects through the parent Screen's Content and wraps each in a Sound built from a
 * fresh instance. Play also starts the sound and tracks it in the list that Update walks. Update
 * advances each tracked sound and drops the non-looping ones that have stopped.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using SolnoRio.Stage;

namespace SolnoRio.Sound
{
    public class SoundManager
    {
        Screen _Parent;
        public Screen Parent {
            get { return _Parent; }
            set { _Parent = value; }
        }
        List<Sound> sound = new List<Sound>();

        //建構式
        public SoundManager(Screen parentScreen) 
        {
            this.Parent = parentScreen;
        }
        //載入音效方法(以ScreenManager的Content來載入sound.，因為音效是基於螢幕類別，所以繼承於此)
        public Sound Load(string assetName)
        {
            //建立一soundEffect
            SoundEffect se = Parent.Content.Load<SoundEffect>(assetName);
                // Load does not add to the tracked list, so a Sound from it is not updated or
                // removed by Update; each call makes a new instance, so one asset can play several
                // times at once.
                return new Sound(se.CreateInstance(), se) { Parent = this };
        }

        //播放音效
        public Sound Play(string assetName, bool isLoop)
        {
            Sound s = Load(assetName);
            s.IsLoop = isLoop;
            s.Play();
            s.Parent = this;
            sound.Add(s);
            return s;
        }
        //移除音效
        public void Remove(Sound s)
        {
            sound.Remove(s);
        }
        //更新音效狀態
        public void Update(GameTime gt)
        {
            //輔助List
            List<Sound> removeList = new List<Sound>();
            //將sound逐個放進removeList裡確認需不需要刪除
            // A copy is walked, so an end handler may call Stop, which removes its sound.
            foreach (Sound s in sound.ToArray())
            {
                s.Update(gt);
                // Looping sounds stay in the list until Remove is called.
                if (!s.IsLoop && s.GetState() == SoundState.Stopped) 
                {
                    removeList.Add(s);
                }
            }
            //將removeList逐個從sound中刪除
            foreach (Sound s in removeList)
            {
                Remove(s);
            }
        }
    }
}
