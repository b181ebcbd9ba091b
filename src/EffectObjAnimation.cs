/*
 * Plays a flipbook of GameObjects: Start takes the serialized EffectList, or all direct children
 * when that list is empty, and sorts the frames by name. Play hides every frame and shows the
 * first one. Update then hides the current frame and shows the next each time more than
 * setWaitTime seconds have passed. After the last step, endAction fires and the final frame is
 * hidden. Play needs a non-empty EffectList because it activates element 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EffectObjAnimation : MonoBehaviour {
   [SerializeField]
   private GameObject[] EffectList;
   public EffectObjAnimation.EndCallAction endAction;
   [SerializeField]
   private bool playOnAwake = true;
   private bool isPlaying;
   /// <summary>
   /// Index of the frame currently shown.
   /// </summary>
   private int activeCnt;
   /// <summary>
   /// Time.time of the last frame step, or of the Play call.
   /// </summary>
   private float waitTime;
   [SerializeField]
   private float setWaitTime = 0.05f;

   private void Awake() {
   }

   private void Start() {
      List<GameObject> frames = new List<GameObject>();
      if(this.EffectList == null || this.EffectList.Length == 0) {
         int childCount = transform.childCount;
         if(childCount != 0) {
            for(int i = 0; i < childCount; i++) {
               Transform child = transform.GetChild(i);
               frames.Add(child.gameObject);
            }
            // string.Compare is not a numeric sort, so unpadded names like "f10" come before "f2".
            frames.Sort((GameObject a, GameObject b) => {
               return string.Compare(a.name, b.name);
            });
            this.EffectList = frames.ToArray();
         }
      } else {
         frames = new List<GameObject>(this.EffectList);
         frames.Sort((GameObject a, GameObject b) => {
            return string.Compare(a.name, b.name);
         });
         this.EffectList = frames.ToArray();
      }
      if(this.playOnAwake) {
         this.Play();
      }
   }

   private void Update() {
      if(!this.isPlaying) {
         return;
      }
      // At most one step happens per Update. At 60 fps with 0.05 s, frames change roughly every
      // third or fourth rendered frame.
      if(this.EffectList != null && this.EffectList.Length != 0 && Mathf.Abs(Time.time - this.waitTime) > this.setWaitTime) {
         this.activeCnt++;
         this.waitTime = Time.time;
         // With 3 frames, activeCnt 3 means index 2 was the last one shown. endAction is invoked
         // before that frame is hidden.
         if(this.activeCnt >= this.EffectList.Length) {
            if(this.endAction != null) {
               this.endAction.Invoke();
            }
            this.isPlaying = false;
            this.EffectList[this.activeCnt - 1].SetActive(false);
            return;
         }
         this.EffectList[this.activeCnt - 1].SetActive(false);
         this.EffectList[this.activeCnt].SetActive(true);
      }
   }

   public void Play() {
      this.isPlaying = true;
      this.activeCnt = 0;
      this.waitTime = Time.time;
      for(int i = 0; i < this.EffectList.Length; i++) {
         this.EffectList[i].SetActive(false);
      }
      this.EffectList[this.activeCnt].SetActive(true);
   }

   [Serializable]
   public class EndCallAction : UnityEvent {
   }
}
