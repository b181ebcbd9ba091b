/*
 * Base class for damageable characters: it tracks life, applies hits, explodes on death and
 * deletes itself. It also runs item generators and a tinting effect. A static list holds the
 * enabled instances: OnEnable adds each instance and resets its life, and OnDisable and OnDestroy
 * remove it. HitShot lowers life, then either calls AddScore and Explosion, or starts the damage
 * flash and, below a quarter of lifeMax, the crisis pulse. Awake replaces matching renderer
 * materials with per-instance copies, which LateUpdate recolours for damage, crisis and
 * invincibility blinking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectCharacter : ObjectBase {
   [SerializeField]
   protected bool _isNotHoming;
   [SerializeField]
   protected float lifeMax = 10f;
   /// <summary>
   /// Current life. lifeMax is the value restored on enable and on Resurrection.
   /// </summary>
   protected float life = 10f;
   [SerializeField]
   protected Transform[] transItemGenerator;
   [SerializeField]
   protected int explosionEffId;
   [SerializeField]
   protected float explosionDereteDelay;
   [SerializeField]
   protected int explosionAddScore;
   /// <summary>
   /// Baseline that minusLift measures life loss against.
   /// </summary>
   private float oldLife;
   private ObjectShot.Parent shotType = ObjectShot.Parent.Enemy;
   private bool isInvincibleEffect;
   private float invincibleTime;
   private float invincibleTimer;
   /// <summary>
   /// Colours written to every copied material: opaque black is the default, white is the damage
   /// flash, red is the crisis pulse, and fully transparent is the blink.
   /// </summary>
   private static readonly Color meshColorDefault = new Color(0f, 0f, 0f, 1f);
   private static readonly Color meshColorDamage = new Color(1f, 1f, 1f, 1f);
   private static readonly Color meshColorCrisis = new Color(1f, 0f, 0f, 1f);
   private static readonly Color meshColorVanish = new Color(0f, 0f, 0f, 0f);
   private const float EffDamageTime = 0.05f;
   private List<Renderer> listRenderer;
   private List<Material> listMaterial;
   private const float EffCrisisTime = 0.25f;
   private float effCrisisTimer;
   private float effDamageTimer;
   private bool isPlayEffDamage;
   private bool isPlayEffCrisis;
   private bool isPlayEffVanish;

   /// <summary>
   /// Creates the shared list before any instance can reach OnEnable.
   /// </summary>
   static ObjectCharacter() {
      ObjectCharacter.listEnableChara = new List<ObjectCharacter>();
   }

   public static bool IsContainsList(ObjectCharacter chara) {
      return ObjectCharacter.listEnableChara.Contains(chara);
   }

   public static List<ObjectCharacter> listEnableChara {
      get;
      protected set;
   }

   public bool isNotHoming {
      get {
         return this._isNotHoming;
      }
   }

   public bool isInvincible {
      get;
      protected set;
   }

   public bool enableItemDrop {
      get;
      set;
   }

   protected virtual void Awake() {
      this.InitMaterial();
   }

   protected override void OnEnable() {
      base.OnEnable();
      if(!ObjectCharacter.listEnableChara.Contains(this)) {
         ObjectCharacter.listEnableChara.Add(this);
      }
      // Setting oldLife to the same value makes minusLift report 0 until the next hit.
      this.oldLife = this.life = this.lifeMax;
      this.enableItemDrop = true;
      if(this.transItemGenerator != null && this.transItemGenerator.Length != 0) {
         StartCoroutine(this.IEItemGenerate());
      }
   }

   protected virtual void OnDisable() {
      // Also drops entries that compare equal to null, which covers destroyed characters still in
      // the list.
      ObjectCharacter.listEnableChara.RemoveAll((ObjectCharacter a) => {
         return a == this || a == null;
      });
      this.isPlayEffCrisis = false;
      StopAllCoroutines();
      // Items hanging from generator slots are deleted together with the disabled character.
      if(this.transItemGenerator != null) {
         for(int i = 0; i < this.transItemGenerator.Length; i++) {
            if(this.transItemGenerator[i] != null) {
               ObjectItem[] items = this.transItemGenerator[i].GetComponentsInChildren<ObjectItem>();
               for(int j = 0; j < items.Length; j++) {
                  if(items[j] != null) {
                     items[j].Delete();
                  }
               }
            }
         }
      }
   }

   protected virtual void OnDestroy() {
      ObjectCharacter.listEnableChara.RemoveAll((ObjectCharacter a) => {
         return a == this || a == null;
      });
      StopAllCoroutines();
      this.ReleaseMaterial();
   }

   protected virtual void LateUpdate() {
      this.OnUpdateMaterialColor();
   }

   /// <summary>
   /// Waits 1 s before filling each non-null slot, so three slots fill at about 1, 2 and 3 s after
   /// enabling. Each item is created on the play field, then moved to its slot at local zero and
   /// bound to this character.
   /// </summary>
   protected virtual IEnumerator IEItemGenerate() {
      int count = this.transItemGenerator.Length;
      for(int i = 0; i < count; i++) {
         if(this.transItemGenerator[i] != null) {
            yield return new WaitForSeconds(1f);
            ObjectItem item = this.DropItem(shooting.ItemType.OptionEnergyS, Vector3.zero, 0f, 0f);
            item.transform.SetParent(this.transItemGenerator[i]);
            item.transform.localPosition = Vector3.zero;
            item.SetDrawTerget(this);
         }
      }
   }

   /// <summary>
   /// Refills life and clears invincibility and every colour effect. oldLife is left untouched.
   /// </summary>
   public virtual void Resurrection() {
      this.life = this.lifeMax;
      this.isInvincible = false;
      this.PlayMeshEffectDefault();
   }

   public virtual void HitShot(shooting.SHOT shot, ObjectShot.Parent shotType) {
      this.HitShot(shot.commons.power, shotType);
   }

   public virtual void HitShot(float power, ObjectShot.Parent shotType) {
      if(this.isInvincible) {
         return;
      }
      // Without an ObjectDamageMaster in its children, the hit counts only when
      // CameraRect.WarldToGamePosition returns true for the damage point. That point is an
      // ObjectDamagePointer's position if one exists, otherwise the character's own position.
      if(GetComponentInChildren<ObjectDamageMaster>(true) == null) {
         Vector3 damagePoint = this.trans.position;
         ObjectDamagePointer pointer = GetComponentInChildren<ObjectDamagePointer>(true);
         if(pointer != null) {
            damagePoint = pointer.transform.position;
         }
         Vector3 position;
         if(Rensaren.Singleton<CameraRect>.Instance.WarldToGamePosition(damagePoint, out position)) {
            this.life -= power;
         }
      } else {
         this.life -= power;
      }
      if(this.life <= 0f) {
         this.AddScore();
         // shotType is stored before Explosion, so AddExplosionScore credits the player who landed
         // the final hit.
         this.shotType = shotType;
         this.Explosion();
         this.ExplosionPlayerVibration(shotType);
      } else {
         // Example: with lifeMax 10 and life 2, the ratio is 0.2, so the crisis pulse starts. The
         // pulse runs until PlayMeshEffectDefault or OnDisable clears it.
         if(this.life / this.lifeMax < 0.25f) {
            this.PlayMeshEffectCrisis();
         }
         this.PlayMeshEffectDamage();
      }
   }

   public void ExplosionPlayerVibration(ObjectShot.Parent shotType) {
   }

   protected virtual void AddScore() {
   }

   protected virtual void AddExplosionScore(int explosionAddScore) {
      // Only Player1 and Player2 shots add score. Any other value adds nothing.
      switch(this.shotType) {
      case ObjectShot.Parent.Player1:
         PlayerInfo.p1_score += explosionAddScore;
         break;
      case ObjectShot.Parent.Player2:
         PlayerInfo.p2_score += explosionAddScore;
         break;
      }
   }

   public virtual void Explosion() {
      this.Explosion(this.trans);
   }

   public virtual void Explosion(Transform target) {
      // An inactive object is ignored, so repeated calls during the deletion delay do nothing
      // after deactivation.
      if(!gameObject.activeSelf) {
         return;
      }
      // Score is added only when life is below 0.1. A call on a character with life 5 explodes it
      // without score.
      if(this.explosionAddScore > 0 && this.life < 0.1f) {
         this.AddExplosionScore(this.explosionAddScore);
      }
      EffectManager.Call(this.explosionEffId, target, false, ObjectShot.Parent.Enemy);
      // Items hanging from generator slots move to the play field at the target's position, with
      // axis aimed at player 1. When item drops are disabled, they are deleted instead.
      if(this.transItemGenerator != null) {
         for(int i = 0; i < this.transItemGenerator.Length; i++) {
            if(this.transItemGenerator[i] != null) {
               ObjectItem[] items = this.transItemGenerator[i].GetComponentsInChildren<ObjectItem>();
               for(int j = 0; j < items.Length; j++) {
                  if(items[j] != null) {
                     items[j].SetDrawTerget(null);
                     items[j].transform.SetParent(Rensaren.Singleton<PlayField>.Instance.transform);
                     items[j].transform.localEulerAngles = Vector3.zero;
                     Vector3 pos = items[j].pos;
                     pos.z = 0f;
                     items[j].transform.position = target.position;
                     items[j].axis = ObjectPlayer<Player1>.instance.pos - items[j].pos;
                     if(!this.enableItemDrop) {
                        items[j].Delete();
                     }
                  }
               }
            }
         }
      }
      if(this.enableItemDrop) {
         ObjectItemDrop itemDrop = GetComponent<ObjectItemDrop>();
         if(itemDrop != null) {
            itemDrop.ItemDrop(this);
         }
      }
      // Blocks further HitShot damage while the delayed deletion is pending.
      this.isInvincible = true;
      this.Delete(this.explosionDereteDelay);
   }

   public virtual void Delete(float delayTime) {
      // A delay of zero or less deletes at once. Otherwise DeleteEx is invoked by name after
      // delayTime seconds.
      if(delayTime <= float.Epsilon) {
         this.DeleteEx();
      } else {
         Invoke("DeleteEx", delayTime);
      }
   }

   protected virtual void DeleteOther() {
   }

   public void DeleteEx() {
      // A pooled object first runs the DeleteOther hook, then returns to the pool. An unpooled
      // object is destroyed, unless it carries ObjectAntiDelete, in which case it is only
      // deactivated.
      if(ObjectPoolManager.isCheck(gameObject)) {
         this.DeleteOther();
         ObjectPoolManager.DeActive(gameObject);
      } else if(GetComponent<ObjectAntiDelete>() == null) {
         UnityEngine.Object.Destroy(gameObject);
      } else {
         gameObject.SetActive(false);
      }
   }

   public virtual void Invincible(float time, bool enableEffect) {
      this.invincibleTime = time;
      this.invincibleTimer = 0f;
      this.isInvincible = true;
      this.isInvincibleEffect = enableEffect;
      // Without the blink effect, the character stays drawn normally while it is invincible.
      if(!this.isInvincibleEffect) {
         this.SetDrawVanish(false);
      }
   }

   protected void OnUpdateInvincible() {
      if(this.isInvincible) {
         // The visibility flips on every LateUpdate, so at 60 fps the character blinks about 30
         // times a second. Once the timer reaches invincibleTime, the default colour returns and
         // invincibility ends.
         if(this.invincibleTime > this.invincibleTimer) {
            if(this.isInvincibleEffect) {
               this.SetDrawVanish(!this.GetDrawVanish());
            }
         } else {
            this.SetDrawVanish(false);
            this.isInvincible = false;
            this.invincibleTimer = 0f;
         }
         this.invincibleTimer += Time.deltaTime;
      }
   }

   public virtual ObjectItem DropItem(shooting.ItemType type, Vector3 axis, float distLength = 0f, float delay = 0f) {
      return ObjectItem.CreateItemObject(Rensaren.Singleton<PlayField>.Instance.transform, this.trans.position, type, axis, distLength, delay);
   }

   public virtual ObjectItem DropItem(shooting.ItemType type, Vector3 axis, Vector3 position, float distLength = 0f, float delay = 0f) {
      return ObjectItem.CreateItemObject(Rensaren.Singleton<PlayField>.Instance.transform, position, type, axis, distLength, delay);
   }

   /// <summary>
   /// Returns lifeMax. Loss of current life is read through minusLift.
   /// </summary>
   public float GetLife() {
      return this.lifeMax;
   }

   /// <summary>
   /// Example: oldLife is 10 and a hit of 3 leaves life at 7, so this returns 3 and the next call
   /// returns 0. An overkill to -2 is clamped to 0 and returns 7.
   /// </summary>
   public float minusLift() {
      float result = 0f;
      if(this.life < 0f) {
         this.life = 0f;
      }
      if(this.oldLife != this.life) {
         result = this.oldLife - this.life;
         this.oldLife = this.life;
      }
      return result;
   }

   protected void InitMaterial() {
      this.listRenderer = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
      this.listMaterial = new List<Material>();
      // Keeps only renderers whose nearest ObjectCharacter is this one, so a nested character
      // keeps its own materials.
      this.listRenderer.RemoveAll((Renderer a) => {
         return a.GetComponentInParent<ObjectCharacter>() != this;
      });
      // Maps each original material to one copy. Two renderers sharing a material therefore share
      // a single copy.
      Dictionary<Material, Material> materialCopies = new Dictionary<Material, Material>();
      for(int i = 0; i < this.listRenderer.Count; i++) {
         for(int j = 0; j < this.listRenderer[i].sharedMaterials.Length; j++) {
            if(this.listRenderer[i].sharedMaterials[j] != null) {
               if(!materialCopies.ContainsKey(this.listRenderer[i].sharedMaterials[j]) && this.listRenderer[i].sharedMaterials[j].shader.name.Contains(Mat.ShaderName)) {
                  this.listMaterial.Add(new Material(this.listRenderer[i].sharedMaterials[j]));
                  materialCopies.Add(this.listRenderer[i].sharedMaterials[j], this.listMaterial[this.listMaterial.Count - 1]);
               }
               if(materialCopies.ContainsKey(this.listRenderer[i].sharedMaterials[j])) {
                  // The sharedMaterials getter returns a fresh array, so the edited array must be
                  // assigned back.
                  Material[] sharedMaterials = this.listRenderer[i].sharedMaterials;
                  sharedMaterials[j] = materialCopies[sharedMaterials[j]];
                  this.listRenderer[i].sharedMaterials = sharedMaterials;
               }
            }
         }
      }
      materialCopies.Clear();
      this.SetMaterialColor(ObjectCharacter.meshColorDefault);
   }

   protected void ReleaseMaterial() {
      if(this.listMaterial == null) {
         return;
      }
      // Walks backwards so that RemoveAt leaves the remaining indices valid.
      for(int i = this.listMaterial.Count - 1; i >= 0; i--) {
         UnityEngine.Object.Destroy(this.listMaterial[i]);
         this.listMaterial.RemoveAt(i);
      }
   }

   protected void SetMaterialColor(Color value) {
      if(this.listMaterial == null) {
         return;
      }
      for(int i = 0; i < this.listMaterial.Count; i++) {
         this.listMaterial[i].color = value;
      }
   }

   protected void OnUpdateMaterialColor() {
      // Later calls overwrite colours set earlier in the same frame, so an active blink wins over
      // the damage flash and the crisis pulse.
      this.OnUpdateCrisisColor();
      this.OnUpdateDamageColor();
      this.OnUpdateInvincible();
   }

   protected void OnUpdateCrisisColor() {
      if(!this.isPlayEffCrisis) {
         return;
      }
      this.effCrisisTimer += Time.deltaTime;
      // With 0.25 s, the colour goes from red to black in 0.25 s and back in the next 0.25 s.
      this.SetMaterialColor(Color.Lerp(ObjectCharacter.meshColorCrisis, ObjectCharacter.meshColorDefault, Mathf.PingPong(this.effCrisisTimer / EffCrisisTime, 1f)));
   }

   protected void OnUpdateDamageColor() {
      if(!this.isPlayEffDamage) {
         return;
      }
      this.effDamageTimer += Time.deltaTime;
      // The flash fades from white to black over 0.05 s, then snaps to the default colour.
      if(this.effDamageTimer >= EffDamageTime) {
         this.SetMaterialColor(ObjectCharacter.meshColorDefault);
         this.isPlayEffDamage = false;
      } else {
         this.SetMaterialColor(Color.Lerp(ObjectCharacter.meshColorDamage, ObjectCharacter.meshColorDefault, this.effDamageTimer / EffDamageTime));
      }
   }

   protected void SetDrawVanish(bool value) {
      this.isPlayEffVanish = value;
      this.SetMaterialColor(this.isPlayEffVanish ? ObjectCharacter.meshColorVanish : ObjectCharacter.meshColorDefault);
   }

   protected bool GetDrawVanish() {
      return this.isPlayEffVanish;
   }

   protected void PlayMeshEffectDamage() {
      // A hit during a running flash does not restart its timer.
      if(!this.isPlayEffDamage) {
         this.effDamageTimer = 0f;
         this.isPlayEffDamage = true;
      }
   }

   protected void PlayMeshEffectCrisis() {
      if(!this.isPlayEffCrisis) {
         this.effCrisisTimer = 0f;
         this.isPlayEffCrisis = true;
      }
   }

   protected void PlayMeshEffectDefault() {
      this.isPlayEffCrisis = false;
      this.isPlayEffDamage = false;
      this.isPlayEffVanish = false;
      this.SetMaterialColor(ObjectCharacter.meshColorDefault);
   }

   private struct Mat {
      public const string ShaderName = "Action Character";
   }
}
