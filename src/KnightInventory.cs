using Logger = AdventureTime.Logger;
using UnityEngine;

using JsonFx.Json;

// Responsible for managing Knight's attachments and clothing. Allows
// dynamic spawning of these into Knight's body.
//
public class KnightInventory : MonoBehaviour
{
    // The properties below are configured in editor.
    //

    // Prefabs for Knight's default body parts.
    //
    public GameObject defaultHead;
    public GameObject defaultBody;
    public GameObject defaultWeapon;
    public GameObject defaultShield;

    // Knight's skeleton root.
    //
    public Transform skeletonRoot;

    // Material to use for attachment preview.
    //
    public Material previewMaterial;

    // How many lives do we have. When any of them are left, we
    // will lose if our time runs out. Setting something above 1 will
    // cause player to restart at Stage 1 without upgrades as if changin
    // sublevel out of our limit.
    //
    public int lives = 1;

    // Life countdown variables.
    //
    public float initialLifeTime = 10;  // in seconds
    public float maxLifetime = 10;       // in seconds
    public float lifeItemAdd = 5;       // in seconds
    public float successfulActionAdd = 5;   // in seconds

    // Duration for which time-over animation plays.
    //
    public float timeOverDeathDelay = 3f;

    // internal
    //

    // Preallocate some common types like these so we don't generate
    // garbage when they're passed as messages.
    //
    private HitRecord timeOverHit;
    private HitRecord timeDepletedHit;

    private float lifetime;           // seconds left

    // Coins and hidden gears collected by player.
    //
    private int coinCount;              // number of coins collected
    private bool collectedGear;         // did the player find secret gear

    // Currently attached attachment info.
    //
    ItemDatabase.AttachInfo[] activeAttachments = new ItemDatabase.AttachInfo[4];

    // Currently attached objects.
    //
    private GameObject[] currentAttach = new GameObject[4];

    // Body part IDs.
    //
    private const int HeadAttachment = 0;
    private const int BodyAttachment = 1;
    private const int WeaponAttachment = 2;
    private const int ShieldAttachment = 3;

    // Attach points.
    //
    private Transform[] attachPoints = new Transform[4];

    // Default attachment objects.
    //
    private GameObject[] defaultAttach = new GameObject[4];

    // Player control and action variables.

    // Whether the knight can perform various actions.
    //
    bool jumpAllowed = true;
    bool doubleJumpAllowed = true;
    bool wallJumpAllowed = true;
    bool attackAllowed = true;
    bool slideAllowed = true;
    bool shieldAllowed = true;

    // Whether the knight can use the weapon or shield even if they are
    // in inventory and owned, can't be breaked either by script or
    // the inventory itself.
    //
    bool swordEquippable = true;
    bool shieldEquippable = true;

    // Clock controls.
    //
    bool windDownEnabled = true;
    bool started = false;

    // Store the last measured real time. This is used to track the
    // time passed after the clock ran out.
    //
    float lastRealTime;

    // === State properties ===


    // Exposed for other classes to set.
    //
    public bool JumpAllowed {
        get { return this.jumpAllowed; }
        set { this.jumpAllowed = value; }
    }

    public bool DoubleJumpAllowed {
        get { return this.doubleJumpAllowed; }
        set { this.doubleJumpAllowed = value; }
    }

    public bool WallJumpAllowed {
        get { return this.wallJumpAllowed; }
        set { this.wallJumpAllowed = value; }
    }

    public bool AttackAllowed {
        get { return this.attackAllowed; }
        set { this.attackAllowed = value; }
    }

    public bool SlideAllowed {
        get { return this.slideAllowed; }
        set { this.slideAllowed = value; }
    }

    public bool ShieldAllowed {
        get { return this.shieldAllowed; }
        set { this.shieldAllowed = value; }
    }

    public bool SwordEquippable {
        get { return this.swordEquippable; }
        set { this.swordEquippable = value; }
    }

    public bool ShieldEquippable {
        get { return this.shieldEquippable; }
        set { this.shieldEquippable = value; }
    }

    public bool WindDownEnabled {
        get { return this.windDownEnabled; }
        set { this.windDownEnabled = value; }
    }

    public float RemainingLife { get { return this.lifetime; } }

    public float MaxLife { get { return this.maxLifetime; } }

    public int CoinCount { get { return this.coinCount; } }

    public bool CollectedSecret { get { return this.collectedGear; } }

    /// <summary>
    /// This is false on the frame the clock reaches exactly zero. It becomes true only on the next
    /// frame, once real time pushes the value below zero.
    /// </summary>
    public bool TimeOver { get { return (this.lifetime < 0); } }

    public float TimeOverDuration { get { return this.timeOverDeathDelay; } }

    // Called when player reaches 'start' trigger at the stage start.
    // The clock is started.
    //
    public void BeginLifeCountdown()
    {
        this.started = true;
    }

    // Called when player reaches 'end' trigger at the stage end, the clock
    // is stopped.
    //
    public void StopLifeCountdown()
    {
        this.started = false;
    }

    // Called when the game starts and the action script is being instantiated.
    //
    void Awake()
    {
        // Load game progression from persistent storage if started for the first
        // time.
        //
        var gp = GameProgression.Instance;
    }

    // Called after the object is fully instantiated, we position it in environment.
    //
    void Start () {
        // Initialize default pickable info.
        //
        this.coinCount = 0;
        this.collectedGear = false;

        // Initialize timer.
        //
        this.lifetime = this.initialLifeTime;

        // Initialize the array of default attachments.
        //
        this.defaultAttach[HeadAttachment] = this.defaultHead;
        this.defaultAttach[BodyAttachment] = this.defaultBody;
        this.defaultAttach[WeaponAttachment] = this.defaultWeapon;
        this.defaultAttach[ShieldAttachment] = this.defaultShield;

        // Add default items to items we watch.
        //
        for (int i = 0; i < 4; ++i) {
            this.currentAttach[i] = this.defaultAttach[i];
            // Each default part must already sit in the scene under its attach point. Its parent
            // becomes the point where bought items are placed, and all four defaults must be
            // assigned. This runs before InventoryChanged, which relies on attachPoints.
            this.attachPoints[i] = this.defaultAttach[i].transform.parent;
        }

        // Run initialization of items. If the items were purchased in previous
        // session, they are automatically spawned.
        //
        InventoryChanged();

        // Pre-allocate the hit records which we send to indicate timeout or death.
        //
        this.timeOverHit = new HitRecord(this.gameObject, HitRecord.HitType.TimeOver);
        this.timeDepletedHit = new HitRecord(this.gameObject, HitRecord.HitType.TimeDepleted);
    }

    // Called every frame.
    //
    void Update()
    {
        // Update the Life Timer.
        //
        if (this.started) {
            // While positive, the clock runs on scaled frame time and is clamped at zero, so
            // TimeDepleted is sent on exactly one frame. Once at zero, the negative part runs on
            // real time, so the time-over delay still elapses even if Time.timeScale is set to
            // zero.
            if (this.windDownEnabled) {
                // No negative time, the remaining time is obtained using delta time.
                // When clock is depleted, we send game a message on the first pass
                // we find the time zeroed.
                //
                if (this.lifetime > 0.0f) {
                    // For frames where we are still at positive time, simply watch out for zero but
                    // clamp to it.
                    //
                    this.lifetime = Mathf.Max(this.lifetime - Time.deltaTime, 0.0f);

                    // Keep the time around so we have valid measure for the actual change for
                    // later frames after we go below zero.
                    //
                    this.lastRealTime = Time.realtimeSinceStartup;

                    // We just zeroed the timer.
                    //
                    if (this.lifetime == 0.0f) {
                        this.gameObject.SendMessage("Hit", this.timeDepletedHit);
                    }
                }
                else {
                    // For the time we are below zero, query realtime. This is frame independent but since we
                    // are handling small amount of time (up to maybe 10 seconds) this is a tradeoff we can
                    // afford.
                    //
                    this.lifetime -= Time.realtimeSinceStartup - this.lastRealTime;

                    // Keep the time around for next frame.
                    //
                    this.lastRealTime = Time.realtimeSinceStartup;

                    // Render timeout is triggered by timeOverDeathDelay seconds below.
                }
            }
        }

        // After time-over, Knight dies once the delay has passed or the
        // jump key is pressed.
        //
        if ((this.lifetime < -this.timeOverDeathDelay) ||
            ((this.lifetime < 0.0f) && InputManager.Instance.GetTriggered(
            Constants.ActionToKey(Constants.ActionKeyMap.Jump)))) {
            // With timeOverDeathDelay = 3, death comes about 3 real seconds after depletion, or
            // earlier on a jump press. Nothing here raises lifetime again, so the condition stays
            // true and Death runs on every later frame. The jump check is outside the started
            // test, so it still applies after the countdown is stopped.
            Death();
        }
    }

    // Successfully performed action, adds time back.
    //
    public void ActionSuccessful() {
        // Bonuses are capped at maxLifetime: 7 + 5 with a max of 10 gives 10. Adding to a negative
        // time-over value, such as -1 + 5 = 4, makes the clock positive again, so normal countdown
        // resumes and TimeDepleted can fire a second time.
        this.lifetime = Mathf.Min(this.lifetime + this.successfulActionAdd, this.maxLifetime);
    }

    // Got hit by key, orb or time over.
    //
    public void ReceivedHit(HitRecord.HitType type)
    {
        // Key obtained, add lifetime.
        //
        if (type == HitRecord.HitType.WindUpKey) {
            // This uses the same cap as ActionSuccessful, with lifeItemAdd instead of
            // successfulActionAdd.
            this.lifetime = Mathf.Min(this.lifetime + this.lifeItemAdd, this.maxLifetime);
        }

        // Coin collected count.
        //
        else if (type == HitRecord.HitType.Coin) {
            this.coinCount ++;
        }

        // We hit orb, player found hidden gear.
        //
        else if (type == HitRecord.HitType.Gear) {
            this.collectedGear = true;
        }
    }

    // == Responds to no lifetime being out ==

    void Death()
    {
        // Awakens fall sequence and health out dialog.
        //
        this.gameObject.SendMessage("Hit", this.timeOverHit);
    }

    // == Respond to interactions with attachable objects (shops, triggers) ==

    // Attach specific object to the given attach point, replacing the
    // current attachment.
    //
    void AttachObject(ItemDatabase.AttachPoint point, GameObject item)
    {
        // This relies on the AttachPoint values matching the indices 0 to 3 of the constants
        // above.
        int attachmentPoint = (int)point;

        if ((this.currentAttach[attachmentPoint] != null) &&
            (this.currentAttach[attachmentPoint] != this.defaultAttach[attachmentPoint])) {
            // Destroy only takes effect at the end of the frame, so the old item is detached
            // first. Until then it no longer shows up under the attach point.
            this.currentAttach[attachmentPoint].transform.parent = null;
            this.currentAttach[attachmentPoint].SendMessage("Shutdown", null, SendMessageOptions.DontRequireReceiver);
            Destroy(currentAttach[attachmentPoint]);
            this.currentAttach[attachmentPoint] = this.defaultAttach[attachmentPoint];
        }
        else {
            this.defaultAttach[attachmentPoint].SetActive(false);
        }

        this.currentAttach[attachmentPoint] = null;

        // If an item is supplied, use it.
        if (item != null) {
            // Local position, rotation and scale are reset so the item sits exactly on the attach
            // point, whatever transform it was spawned with.
            item.transform.parent = this.attachPoints[attachmentPoint];
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;

            this.currentAttach[attachmentPoint] = item;
        }
        else {
            // Otherwise activate the default attachment again.
            //
            this.defaultAttach[attachmentPoint].SetActive(true);
            this.currentAttach[attachmentPoint] = this.defaultAttach[attachmentPoint];
        }
    }

    // Does the necessary work to spawn a given object.
    //
    void SpawnAttachment(ItemDatabase.AttachInfo attach)
    {
        // Spawning is skipped when this info is already the active one at its point, so repeated
        // equips do not rebuild the object.
        if (this.activeAttachments[(int)attach.attachPoint] != attach) {
            GameObject instance = null;

            // If there is a prefab, spawn new object in and destroy old.
            //
            if (attach.prefab != null) {
                // Without a prefab, instance stays null and AttachObject shows the default part at
                // that point.
                instance = InstantiateSkinned(attach.prefab);
            }

            // Update current attachment info.
            //
            this.activeAttachments[(int)attach.attachPoint] = attach;

            // Attach the new attachment. If the object only wants to set loot info,
            // it may be null and default attachment will get attached instead if
            // there is none. In certain cases (boots) we don't have the default
            // attachments.
            //
            AttachObject(attach.attachPoint, instance);
        }
    }

    // Destroys an object and reattaches the default attachment for given body part. If
    // it was not purchased, default is activated.
    //
    void RemoveAttachment(ItemDatabase.AttachInfo attach)
    {
        // Always discard of the old attachment and attach default attachment.
        //
        AttachObject(attach.attachPoint, null);

        // Update current attachment info.
        //
        this.activeAttachments[(int)attach.attachPoint] = null;
    }

    // Clear attachment for given attachment point.
    //
    public void ClearAttachment(ItemDatabase.AttachPoint point)
    {
        AttachObject(point, null);
        this.activeAttachments[(int)point] = null;
    }

    // Returns whether a default attachment for given point is given.
    //
    public bool AttachmentEquipped(ItemDatabase.AttachPoint point) {
        // This reports the default part's own active flag, not whether a bought item is worn.
        // HideAttachment can also clear it when the default is the current object.
        return this.defaultAttach[(int)point].activeSelf;
    }

    // Equip given attachment.
    //
    void Equip(string item)
    {
        var db = ItemDatabase.Instance;
        var attachment = db.LoadAndGet(item);
        if (attachment != null)
            SpawnAttachment(attachment);
    }

    // Unequip given attachment, revert default attachment back.
    //
    void Unequip(string item)
    {
        var db = ItemDatabase.Instance;
        var attachment = db.LoadAndGet(item);
        if (attachment != null)
            RemoveAttachment(attachment);
    }

    // Replaces the preview material.
    //
    void SetAttachmentAsPreview(string item)
    {
        var db = ItemDatabase.Instance;
        var attachment = db.Get(item);
        if (attachment != null) {
            int attachPoint = (int)attachment.attachPoint;
            // Only the item currently worn at its point is restyled. A preview request for
            // anything else does nothing.
            if (this.activeAttachments[attachPoint] == attachment) {
                // Retain texture and replace surface and other properties. Textured head requires
                // it.
                //
                GameObjectUtil.IterateChildren(this.currentAttach[attachPoint],
                    (GameObject go) => {
                    var renderer = go.GetComponent<Renderer>();
                    if (renderer) {
                        // Accessing renderer.material gives this renderer its own material copy,
                        // so the preview look does not spread to other objects sharing the asset.
                        // The main texture is saved because CopyPropertiesFromMaterial overwrites
                        // it.
                        var mainTexture = renderer.material.mainTexture;
                        renderer.material.shader = previewMaterial.shader;
                        renderer.material.CopyPropertiesFromMaterial(previewMaterial);
                        renderer.material.mainTexture = mainTexture;
                    }
                }, true);
            }
        }
    }

    // Attachment bought in shop.
    //
    void BoughtItem(string item)
    {
        // Mark item as owned.
        //
        var inventory = InventoryManager.Instance;
        inventory.SetOwned(item, false);
        inventory.Save();
    }

    // Replaces given active attachment with a new attachment bought
    // in shop.
    //
    void SetAttachmentAsOwned(string item)
    {
        var db = ItemDatabase.Instance;
        var attachment = db.LoadAndGet(item);
        if (attachment != null) {
            int attachPoint = (int)attachment.attachPoint;
            // SpawnAttachment would ignore an info that is already active. Removing it first
            // clears the slot, so a fresh instance is built without the preview material.
            if (this.activeAttachments[attachPoint] == attachment) {
                // Destroy the old active attachment, use default instead.
                //
                RemoveAttachment(attachment);

                // Spawn equip the new one.
                //
                SpawnAttachment(attachment);
            }
        }
    }

    // Instantiates an object into the skeleton hierarchy replacing the bones.
    //
    GameObject InstantiateSkinned(GameObject prefab)
    {
        var head = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

        // Merge all bones.
        var renderers = head.GetComponentsInChildren<SkinnedMeshRenderer>();
        var rendererCount = renderers.Length;
        Logger.Log("Attachment '" + prefab.name + "' skin count: " + rendererCount);

        if (rendererCount > 0) {
            for (int i = 0; i < rendererCount; ++i) {
                var renderer = renderers[i];

                // Make sure we use split hierarchy. Hats in maya are
                // sometimes parented to blender skeleton parent and
                // keep their bones representation, in game the hats
                // are a valid bundle and shouldn't move on their own.
                //
                if (renderer.transform != head.transform) {
                    // Moving the renderer directly under the spawned root keeps it alive when the
                    // old bone objects are destroyed below. If it stayed a child of one of those
                    // bones, destroying that bone would take the renderer with it.
                    renderer.transform.parent = head.transform;
                }

                // Re-match bones to Knight's skeleton.
                //
                var nbones = renderer.bones.Length;
                var oldBones = renderer.bones;
                var newBones = new Transform[nbones];

                Logger.Log("Bone count: " + nbones);

                for (int boneId = 0; boneId < nbones; ++boneId) {
                    if (oldBones[boneId] == null) {
                        Logger.Log("Bone is null: " + boneId);
                    }
                    else if (oldBones[boneId].name == null) {
                        Logger.Log("Bone has null name: " + boneId);
                    }
                    else {
                        // Bones are matched to the Knight's skeleton by name only, so a prefab
                        // bone whose name is missing under skeletonRoot leaves a null entry in the
                        // new bone array.
                        newBones[boneId] = GameObjectUtil.FindChildByNameRecursive(this.skeletonRoot, oldBones[boneId].name);

                        if (newBones[boneId] == null) {
                            Logger.Log("Bone couldn't be matched to skeleton: " + oldBones[boneId].name);
                        }
                    }
                }

                renderer.bones = newBones;

                // Destroy old bones.
                //
                for (int boneId = 0; boneId < nbones; ++boneId) {
                    // The renderer's own object may appear in its bone list. It is skipped so the
                    // mesh is not destroyed along with the bones it no longer uses.
                    if (oldBones[boneId] != null && oldBones[boneId].gameObject != renderer.gameObject) {
                        Destroy(oldBones[boneId].gameObject);
                    }
                }
            }
        }

        // Set layer accordingly.
        //
        GameObjectUtil.IterateChildren(head, (go) => {
            // Every spawned child takes the Knight's layer, so cameras and physics treat it like
            // the rest of the body.
            go.layer = this.gameObject.layer;
        }, true);

        return head;
    }

    // Iterates through inventory and spawns all equipped items.
    //
    public void InventoryChanged()
    {
        // Unequip weapon and shield in case user decided to charge in hand later.
        //
        ClearAttachment(ItemDatabase.AttachPoint.Weapon);
        this.currentAttach[WeaponAttachment] = null;
        this.activeAttachments[WeaponAttachment] = null;
        // ClearAttachment reactivates the default weapon, so it is hidden again here. The weapon
        // and shield appear only when an owned item is spawned below; head and body are not
        // cleared and keep what they had.
        this.defaultWeapon.SetActive(false);

        ClearAttachment(ItemDatabase.AttachPoint.Shield);
        this.currentAttach[ShieldAttachment] = null;
        this.activeAttachments[ShieldAttachment] = null;
        this.defaultShield.SetActive(false);

        var inventory = InventoryManager.Instance;
        var items = inventory.GetOwnedItems();

        var db = ItemDatabase.Instance;

        foreach (var item in items) {
            // Only entries whose value is true are loaded. When several owned items share a point,
            // the one iterated last stays attached.
            if ((bool)item.Value) {
                Logger.Log("Loading " + item.Key);

                var attachment = db.LoadAndGet(item.Key);
                if (attachment != null) {
                    // Don't equip item which Knight can't use.
                    //
                    bool equippable =
                        !((attachment.attachPoint == ItemDatabase.AttachPoint.Weapon && !this.swordEquippable) ||
                        (attachment.attachPoint == ItemDatabase.AttachPoint.Shield && !this.shieldEquippable));

                    // The equippable flags are read only when this runs, so changing them later
                    // needs another InventoryChanged call to take effect.
                    if (equippable) {
                        SpawnAttachment(attachment);
                    }
                }
            }
        }

        Logger.Log("Attachments loaded.");
    }

    // Make an attachment visible if it is visible (shield or weapon, which can be disabled.)
    //
    public void ShowAttachment(ItemDatabase.AttachPoint attachPoint)
    {
        bool equippable =
            !((attachPoint == ItemDatabase.AttachPoint.Weapon && !this.swordEquippable) ||
            (attachPoint == ItemDatabase.AttachPoint.Shield && !this.shieldEquippable));

        int id = (int)attachPoint;
        // Showing respects the equippable flags, but HideAttachment below does not, so a forbidden
        // weapon or shield can be hidden but not shown.
        if (equippable && this.currentAttach[id] != null) {
            this.currentAttach[id].SetActive(true);
        }
    }

    // Hide an attachment if it is visible and if it was not hidden already.
    //
    public void HideAttachment(ItemDatabase.AttachPoint attachPoint)
    {
        int id = (int)attachPoint;
        if (this.currentAttach[id] != null) {
            this.currentAttach[id].SetActive(false);
        }
    }

    // Returns whether the current attachment of given body part is visible.
    //
    public bool IsAttachmentVisible(ItemDatabase.AttachPoint attachPoint)
    {
        bool visible = false;

        int id = (int)attachPoint;
        if (this.currentAttach[id] != null) {
            visible = this.currentAttach[id].activeSelf;
        }

        return visible;
    }
}
