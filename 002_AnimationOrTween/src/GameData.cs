/*
 * Drives one tank's runtime state and visuals: health, armor, damage and speed in template, timed
 * auras, the floating health bar, the name and rank labels, the team marker, smoke, fire and
 * muzzle effects, and the fade used for death and stealth. Damage, healing and aura calls change
 * template and then report to GameMaster.onPlayerStatsChanged. Start must run first, since it
 * builds the aura slots and finds the transparent shader. The two fade methods advance one shared
 * alpha on repeating Invoke timers, and then run whichever callback was installed last.
 * setBodyAlpha swaps tank materials to a transparent shader, and resetBodyAlpha puts the cached
 * originals back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[AddComponentMenu("TankLogic/GameData")]
public class GameData : MonoBehaviour
{
    /// <summary>
    /// Numerator of the health bar scale, divided by the distance from head to camera: with 100 and
    /// a distance of 20 the bar is scaled to 5, and at 50 it is scaled to 2.
    /// </summary>
    public float Fomat = 100;
    public ParticleSystem bigFireSys;
    private Transform _fireTran;
    /// <summary>
    /// Looks up "body/FIREPOS" on first use and caches it; PlayFireEffect moves the big fire there
    /// each time.
    /// </summary>
    private Transform FireTran
    {
        get
        {
            if (null == _fireTran)
            {
                _fireTran = transform.FindChild("body/FIREPOS");
            }
            return _fireTran;
        }
    }
    public Transform head;
    public Renderer mark;	//blue=mainplayer,red=enemy,green=mate
    /// <summary>
    /// Live health, maxHealth, armor, damage and speed, which damage, healing and auras change in
    /// place; onDataChanged replaces the whole object.
    /// </summary>
    public PlayerTmpl template = new PlayerTmpl();
    
    private Transform bloodUI;	//Hp UI

    /// <summary>
    /// Static, so every tank shares these. Each Start sets mainCamera, Update fills uiCamera
    /// lazily, and WorldToUI needs both to be set.
    /// </summary>
    private static Camera uiCamera = null;
    private static Camera mainCamera = null;

    public bool isMainPlayer = false;

    public float maxHealth = 100f;
    public float curHealth = 100f;

    public float baseArmor = 10;
    public float currArmor = 10;

    public float baseDamage = 40;
    public float currDamage = 40;

    public float baseSpeed = 4;

    public AudioClip[] openFireSound;

    public bool dead;
    public int playerID;

    public Transform auraBoard;
    public Transform damageSmoke;

    public Transform fireEffect1;
    public Transform fireEffect2;
	
	public Transform fireEffect3;
	public Transform fireEffect4;

    public Transform fireSoundPos;
    public Transform unrotates;

    public TextMesh charName;
    public Transform charRank;

    public GameAura[] auras;
    public List<GameAura.Type> gameAuras = new List<GameAura.Type>();

    /// <summary>
    /// Raised by rendererVisible and lowered by rendererInvisible; fire effects and fire sound do
    /// nothing unless it is above zero.
    /// </summary>
    protected int mRenderCounter;

    protected Transform mTankBody;
    protected Shader mTransparentShader;
    protected float mCurFadeAlpha = 1;
    /// <summary>
    /// Original shaders keyed by material name, stored by setBodyAlpha before it swaps in the
    /// transparent shader and read back by resetBodyAlpha.
    /// </summary>
    protected Dictionary<string, Shader> mShaderCaches = new Dictionary<string, Shader>();

    /// <summary>
    /// Run when a fade reaches its end; callers set it to null before adding, so only the newest
    /// handler runs.
    /// </summary>
    protected event Action mFadeOutCallback;
    protected event Action mFadeInCallback;

    /// <summary>
    /// Resets the stats, builds one aura slot per type with onAuraDead as its callback, clears the
    /// network aura list and the render count, and caches the shader used for fading.
    /// </summary>
    private void Start()
    {
        mainCamera = Camera.main;
        maxHealth = 100;
        curHealth = 100;
        baseArmor = 10;
        currArmor = 10;
        dead = false;
        // One slot per aura type, indexed by the enum value, so GameAura.Type values must stay
        // contiguous from 0 up to Max.
        auras = new GameAura[(int)(GameAura.Type.Max)];
        for (int i = 0; i < auras.Length; ++i)
        {
            auras[i] = new GameAura();
            auras[i].type = (GameAura.Type)i;
            auras[i].callback += onAuraDead;
        }
        gameAuras.Clear();
        mRenderCounter = 0;
        // Every child renderer gets a RenderEvent component.
        Renderer[] _reders = GetComponentsInChildren<Renderer>();
        foreach (Renderer _r in _reders)
        {
            _r.gameObject.AddComponent<RenderEvent>();
        }
        mTransparentShader = Shader.Find("GarvoTia/Mobile/ColoredAlpha");
    }

    /// <summary>
    /// Projects through the main camera to screen space, then back out through the UI camera, and
    /// flattens z so the result lies in the UI plane.
    /// </summary>
    public static Vector3 WorldToUI(Vector3 point)
    {
        Vector3 screenPos = mainCamera.WorldToScreenPoint(point);
        Vector3 uiPos = uiCamera.ScreenToWorldPoint(screenPos);
        uiPos.z = 0f;
        return uiPos;
    }

    public void SetBloodUI(Transform target)
    {
        // The own tank discards the bar it was given and uses the fixed HUD bar instead; other
        // tanks keep the given bar and place it over the head.
        if (GameMaster.Instance.checkPlayerTeam(transform) == PlayerTeam.Self)
        {
            Destroy(target.gameObject);
            bloodUI = Camera.main.GetComponent<GameUI>().AliveUIGO.transform.Find("RightBottom/BattleBTN/BloodUI_MAINPLAYER");
        }
        else
        {
            bloodUI = target;
            if (null != uiCamera)
            {
                float disance = Vector3.Distance(head.position, Camera.main.transform.position);
                float scaleUI = Fomat / disance;
                bloodUI.position = WorldToUI(head.position);
                bloodUI.localScale = Vector3.one * scaleUI;
            }
        }
        // Called in both branches so the fill and colour match template at once.
        ResetBloodFillAmount();
    }

    public void ActiveBloodUI(bool bTrue)
    {
        bloodUI.gameObject.SetActive(bTrue);
    }

    /// <summary>
    /// Fill is health over maxHealth, so 45 of 100 gives 0.45. The own tank also shows that as the
    /// label "45%"; enemies turn red and all other teams green.
    /// </summary>
    public void ResetBloodFillAmount()
    {
        bloodUI.Find("blood_fg").GetComponent<UISprite>().fillAmount = (template.health / template.maxHealth);
        switch (GameMaster.Instance.checkPlayerTeam(this.transform))
        {
            case PlayerTeam.Enemy:
                {
                    bloodUI.Find("blood_fg").GetComponent<UISprite>().color = Color.red;
                }
                break;
            case PlayerTeam.Self:
                {
                    bloodUI.Find("Label").GetComponent<UILabel>().text = ((template.health / template.maxHealth) * 100).ToString("0") + "%";
                }
                break;
            default:
                {
                    bloodUI.Find("blood_fg").GetComponent<UISprite>().color = Color.green;
                }
                break;
        }
    }

    /// <summary>
    /// Ticks every aura each frame, then keeps the overhead bar over the head for living tanks that
    /// are not the main player.
    /// </summary>
    void Update()
    {
        foreach (GameAura aura in auras)
        {
            aura.update();
        }
        // While unparented, unrotates follows the tank on the ground plane at y 0 without taking
        // its rotation.
        if (unrotates.parent == null)
        {
            unrotates.position = new Vector3(transform.position.x, 0f, transform.position.z);
        }
        if (dead || isMainPlayer)
        {
            return;
        }
        // A negative camera-space z means the tank is behind the camera, so its bar is hidden
        // instead of being projected.
        Vector3 local = Camera.main.transform.InverseTransformPoint(transform.position);
        if (local.z < 0f)
        {
            if (bloodUI.gameObject.activeSelf)
            {
                ActiveBloodUI(false);
            }
        }
        else
        {
            if (!bloodUI.gameObject.activeSelf)
            {
                ActiveBloodUI(true);
            }
            // The first frame with no UI camera only fetches it, and placement starts on the next
            // frame.
            if (null == uiCamera)
            {
                uiCamera = UICamera.currentCamera;
            }
            else if (bloodUI != null)
            {
                float disance = Vector3.Distance(head.position, Camera.main.transform.position);
                float scaleUI = Fomat / disance;
                bloodUI.position = WorldToUI(head.position);
                bloodUI.localScale = Vector3.one * scaleUI;
            }
        }
    }

    void OnCollisionEnter(Collision col)
    {

    }

    void rendererVisible(Transform trans)
    {
        ++mRenderCounter;
    }

    void rendererInvisible(Transform trans)
    {
        --mRenderCounter;
    }

    /// <summary>
    /// True while at least one child renderer is counted as visible.
    /// </summary>
    public bool isRendering()
    {
        return mRenderCounter > 0;
    }

    /// <summary>
    /// Takes a whole new template, updates smoke and fire to match its health, and reports the
    /// change. Fire is started below half health but not stopped here above it.
    /// </summary>
    public void onDataChanged(PlayerTmpl t)
    {
        template = t;
        // Smoke at 30 health or below, as onDamaged and onHealth use.
        if (template.health <= 30f)
        {
            playDamageEffect(true);
        }
        else
        {
            playDamageEffect(false);
        }
        if (template.health < (template.maxHealth * 0.5f))
        {
            //show pool of fire
            PlayFireEffect();
        }
        GameMaster.Instance.onPlayerStatsChanged(transform);
    }

    public void onHealthChanged(float h)
    {
        template.health = h;
        onDataChanged(template);
    }

    /// <summary>
    /// Armor is a threshold: damage at or below it is ignored. Otherwise (dmg - armor) * rate is
    /// taken from health, so 50 damage with 10 armor at rate 0.5 removes 20. With the default rate
    /// of 0, nothing is removed.
    /// </summary>
    public void onDamaged(Transform att, float dmg, float rate = 0f)
    {
        if (dmg <= template.armor)
        {
            return;
        }
        float damage = (dmg - template.armor) * rate;
        template.health -= damage;

        if (template.health < (template.maxHealth * 0.5f))
        {
            PlayFireEffect();
        }

        // Only one branch runs: death clamps to 0 and notifies GameMaster with the attacker, and
        // smoke is changed only when the tank survives below full health.
        if (template.health <= 0f)
        {
            template.health = 0f;
            dead = true;
            GameMaster.Instance.onPlayerDead(att, transform);
        }
        else if (template.health >= template.maxHealth)
        {
            template.health = template.maxHealth;
        }
        else if (template.health <= 30f)
        {
            playDamageEffect(true);
        }
        else
        {
            playDamageEffect(false);
        }
        // The main player gets a camera damage effect; others get a floating damage number, but
        // only while the main player is alive.
        if (isMainPlayer)
        {
            Camera.main.SendMessage("OnPlayDamageEffect", SendMessageOptions.DontRequireReceiver);
        }
        else if (damage > 0f && !GameMaster.Instance.getMainPlayer().GetComponent<GameData>().dead)
        {
            LabelDamageMgr.i.PlayDamageEffect(this.transform, damage);
        }
        // Requires a BotAI on this object, which is pointed at the attacker after every hit that
        // gets past armor.
        transform.GetComponent<BotAI>().SetTarget(att);
        GameMaster.Instance.onPlayerStatsChanged(transform);
    }
	
	void StopFireEffect()
    {
        bigFireSys.gameObject.SetActive(false);
    }
    /// <summary>
    /// Moves the big fire to FIREPOS, shows it, and only calls Play when it is not already playing,
    /// so repeat calls do not restart it.
    /// </summary>
    void PlayFireEffect()
    {
        bigFireSys.transform.position = FireTran.position;
        bigFireSys.gameObject.SetActive(true);
        if (!bigFireSys.isPlaying)
            bigFireSys.Play();
    }

    /// <summary>
    /// Adds hp, so a negative value hurts, and clamps to between 0 and maxHealth. Ignored while
    /// dead, and unlike onDamaged it never marks the tank dead.
    /// </summary>
    public void onHealth(float hp)
    {
        if (dead)
        {
            return;
        }
        template.health += hp;
        if (template.health <= 0f)
        {
            template.health = 0f;
        }
        else if (template.health >= template.maxHealth)
        {
            template.health = template.maxHealth;
        }
        else if (template.health <= 30f)
        {
            playDamageEffect(true);
        }
        else
        {
            playDamageEffect(false);
        }
        GameMaster.Instance.onPlayerStatsChanged(transform);
    }

    /// <summary>
    /// A bonus is applied only when the slot had run out. Refreshing an active aura just resets
    /// remain and caster, so the bonus is not stacked.
    /// </summary>
    public void onAura(GameAura aura)
    {
        // Rejects Empty and anything at or past Max so the index into auras stays in range.
        if (aura.type <= GameAura.Type.Empty || aura.type >= GameAura.Type.Max)
        {
            return;
        }
        int index = (int)aura.type;
        if (auras[index].remain <= 0f)
        {
            onAuraStart(aura);
        }
        auras[index].remain = aura.remain;
        auras[index].caster = aura.caster;
        GameMaster.Instance.onPlayerStatsChanged(transform);
    }

    /// <summary>
    /// A single game reads the timed slots. Otherwise it reads gameAuras, which the shown code
    /// fills only with Stealth.
    /// </summary>
    public bool hasAura(GameAura.Type auraType)
    {
        if (GameMaster.Instance.singleGame)
        {
            return auras != null && auras[(int)auraType].remain > 0f;
        }
        else
        {
            return gameAuras.Contains(auraType);
        }
    }

    /// <summary>
    /// Returns false when the aura is not active. Otherwise it zeroes the timer and reverses the
    /// bonus at once through onAuraDead.
    /// </summary>
    public bool delAura(GameAura.Type auraType)
    {
        int index = (int)auraType;
        GameAura aura = auras[index];
        if (aura.remain <= 0f)
        {
            return false;
        }
        aura.remain = 0f;
        onAuraDead(aura);
        return true;
    }

    /// <summary>
    /// Each bonus here is undone in onAuraDead: +100 damage against -100, +100 armor against -100,
    /// and speed doubled against halved. Restore is a one-off heal of 100.
    /// </summary>
    void onAuraStart(GameAura aura)
    {
        switch (aura.type)
        {
            case GameAura.Type.Restore:
                {
                    onHealth(100f);
                }
                break;
            case GameAura.Type.Powerful:
                {
                    transform.localScale = Vector3.one;
                    template.damage += 100f;
                }
                break;
            case GameAura.Type.Invincible:
                {
                    template.armor += 100f;
                    showAuraEffect(GameAura.Type.Invincible);
                }
                break;
            case GameAura.Type.SpeedUp:
                {
                    template.speed *= 2f;
                }
                break;
            case GameAura.Type.Shotx3:
                {
                    GetComponent<FireCtrl>().setMissileType(Missile.Type.Shoot3);
                }
                break;
            case GameAura.Type.Stealth:
                {
					stealthAuraEffect(true);
                }
                break;
        }
    }

    void onAuraDead(GameAura aura)
    {
        switch (aura.type)
        {
            case GameAura.Type.Restore:
                {
                }
                break;
            case GameAura.Type.Powerful:
                {
                    transform.localScale = Vector3.one;
                    template.damage -= 100f;
                }
                break;
            case GameAura.Type.Invincible:
                {
                    template.armor -= 100f;
                    hideAuraEffect();
                }
                break;
            case GameAura.Type.SpeedUp:
                {
                    template.speed /= 2f;
                }
                break;
            case GameAura.Type.Shotx3:
                {
                    GetComponent<FireCtrl>().setMissileType(Missile.Type.Normal);
                }
                break;
            case GameAura.Type.Stealth:
                {
					stealthAuraEffect(false);
                }
                break;
        }
        GameMaster.Instance.onPlayerStatsChanged(transform);
        Debuger.Log(transform.name + " remove buffer " + aura.type);
    }

    /// <summary>
    /// onHealthChanged(0) goes through onDataChanged, so smoke, fire and stats refresh. The aura
    /// slots are then cleared directly without calling onAuraDead.
    /// </summary>
    public void onPlayerDead()
    {
        dead = true;
        ActiveBloodUI(!dead);
        onHealthChanged(0f);
        resetAuraEffect();
        mark.gameObject.SetActive(false);
        if (auras == null)
        {
            return;
        }
        foreach (GameAura aura in auras)
        {
            aura.remain = 0f;
            aura.caster = null;
        }
    }
	
    /// <summary>
    /// Stops the fire, starts from full alpha, and fades out. At zero, fadeOutWhenDeath hides the
    /// name, the body and the effects and reattaches unrotates.
    /// </summary>
    public void onPlayerGhost()
    {
		StopFireEffect();
        mCurFadeAlpha = 1f;
        mFadeOutCallback = null;
        mFadeOutCallback += fadeOutWhenDeath;
        fadeOut();
    }

    /// <summary>
    /// Cancels any fade still running and shows the body, bar and marker again.
    /// </summary>
    public void onPlayerRespawn()
    {
        dead = false;
        ResetBloodFillAmount();
        ActiveBloodUI(!dead);
        mark.gameObject.SetActive(true);
        CancelInvoke("fadeOutImpl");
        CancelInvoke("fadeInImpl");
        showTankBody();
        resetAuraEffect();
    }

    /// <summary>
    /// Reattaches unrotates so it belongs to this object again before the tank is destroyed.
    /// </summary>
    public void onPlayerDestroy(int id)
    {
        BloodMgr.i.Remove(id);
        Destroy(bloodUI.gameObject);
        CancelInvoke("fadeOutImpl");
        CancelInvoke("fadeInImpl");
        if (unrotates.parent == null)
        {
            unrotates.parent = transform;
        }
    }

    public void resetAuraEffect()
    {
        hideAuraEffect();
        transform.localScale = Vector3.one;
        gameAuras.Clear();
    }

    public void showTankBody()
    {
        LodChecker[] _lodCheckers = GetComponentsInChildren<LodChecker>();
        foreach (LodChecker checker in _lodCheckers)
        {
            checker.visible = true;
        }
    }

    public void hideTankBody()
    {
        LodChecker[] _lodCheckers = GetComponentsInChildren<LodChecker>();
        foreach (LodChecker checker in _lodCheckers)
        {
            checker.visible = false;
        }
    }

    public void stopAllEffect()
    {
        ParticleEmitter[] es = GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter e in es)
        {
            e.emit = false;
        }
    }

    public void hideAuraEffect()
    {
        LodChecker[] _lodCheckers = auraBoard.GetComponentsInChildren<LodChecker>();
        foreach (LodChecker checker in _lodCheckers)
        {
            checker.visible = false;
        }
    }

    public void showAuraEffect(GameAura.Type type)
    {
        LodChecker[] _lodCheckers = auraBoard.GetComponentsInChildren<LodChecker>();
        foreach (LodChecker checker in _lodCheckers)
        {
            checker.visible = true;
        }
    }

    public void playDamageEffect(bool visible)
    {
        damageSmoke.BroadcastMessage("changeEffectEmitting", visible, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Cannon mode fires a one-shot legacy emitter on fireEffect3; otherwise the ParticleSystem on
    /// fireEffect1 plays. Nothing happens while the tank is not rendered.
    /// </summary>
    public void playFireEffect1(Vector3 pos)
    {
        if (mRenderCounter <= 0)
        {
            return;
        }
        if (bUseCannon)
        {
            fireEffect3.position = pos;
            fireEffect3.particleEmitter.Emit();
        }
        else
        {
            fireEffect1.position = pos;
            fireEffect1.particleSystem.Play();
        }
    }

    public void playFireEffect2(Vector3 pos)
    {
        if (mRenderCounter <= 0)
        {
            return;
        }
        if (bUseCannon)
        {
            fireEffect4.position = pos;
            fireEffect4.particleEmitter.Emit();
        }
        else
        {
            fireEffect2.position = pos;
            fireEffect2.particleSystem.Play();
        }
    }
	
	
	/// <summary>
	/// Chooses between the cannon effects (3 and 4) and the default effects (1 and 2) in
	/// playFireEffect1 and playFireEffect2.
	/// </summary>
	private bool bUseCannon;
	public bool _UseCannon {
            get { return bUseCannon;  }
			set { bUseCannon = value;  }
        }
	

    /// <summary>
    /// Moves the sound source to the camera so it plays at the listener, and picks the clip by
    /// FireCtrl.curSelectTurretNO, which must be a valid index into openFireSound.
    /// </summary>
    public void playFireSound()
    {
        if (mRenderCounter <= 0)
        {
            return;
        }
        FireCtrl ctrl = GetComponent<FireCtrl>();
        fireSoundPos.position = Camera.main.transform.position;
        fireSoundPos.audio.clip = openFireSound[ctrl.curSelectTurretNO];
        fireSoundPos.audio.Play();
    }

    #region Character Name

    /// <summary>
    /// Turns the label group to face -z and puts the rank right of the name: with name extents of
    /// 1.0 and rank extents of 0.4, x is 1.0 + 0.22 = 1.22.
    /// </summary>
    public void fixRankPosition()
    {
        charRank.parent.forward = Vector3.forward * -1f;
        Vector3 pos = charRank.localPosition;
        pos.x = charName.renderer.bounds.extents.x + (charRank.renderer.bounds.extents.x * 0.55f);
        charRank.localPosition = pos;
    }

    /// <summary>
    /// The marker uses the given colour, except for the own tank, which is always blue.
    /// </summary>
    public void showCharName(bool visible, Color col)
    {
        charName.renderer.material.color = col;
        charName.renderer.enabled = visible;
        charRank.renderer.enabled = charName.renderer.enabled;

        PlayerTeam team = GameMaster.Instance.checkPlayerTeam(transform);

        mark.renderer.material.shader = Shader.Find("Transparent/Diffuse");
        if (team == PlayerTeam.Self)
        {
            mark.renderer.material.SetColor("_Color", Color.blue);
        }
        else
        {
            mark.renderer.material.SetColor("_Color", col);
        }
    }

    /// <summary>
    /// The name shows only for living tanks other than the own tank. For friends it also needs
    /// server.cfg.teamName. Friends are green unless mode is 2.
    /// </summary>
    public void showCharName(string name, int team, int mode, int rank)
    {
        GameServer server = GameMaster.Instance.gameServer;
        PlayerTeam mainTeam = GameMaster.Instance.checkPlayerTeam(transform);
        bool isNotSelf = (mainTeam != PlayerTeam.Self);
        bool isFriend = (mainTeam == PlayerTeam.Friend);
        bool isAlive = (template.health > 0f);
        bool isTeamMode = (isFriend) ? server.cfg.teamName : true;

        charName.text = name;
        charName.characterSize = 0.4f;
        charName.font = server.lan.strFont(name);
        charName.renderer.material.mainTexture = charName.font.material.mainTexture;
        charName.renderer.enabled = (isNotSelf && isAlive && isTeamMode);
        charName.renderer.material.color = (mode == 2 || !isFriend) ? Color.red : Color.green;
        fixRankPosition();
        charRank.renderer.enabled = charName.renderer.enabled;
        // Integer division groups ranks by three: ranks 1 to 3 load level0, 4 to 6 load level1,
        // and 7 loads level2.
        int lvl = (rank - 1) / 3;
        charRank.renderer.material.mainTexture = Resources.Load("ranks/level" + lvl) as Texture2D;
        mark.renderer.material.shader = Shader.Find("Transparent/Diffuse");
        if (mainTeam == PlayerTeam.Enemy)
        {
            mark.renderer.material.SetColor("_Color", Color.red);
        }
        else if (isNotSelf) //===PlayerTeam.Friend
        {
            mark.renderer.material.SetColor("_Color", Color.green);
        }
        else
        {
            mark.renderer.material.SetColor("_Color", Color.blue);
        }
        if (isNotSelf)
        {
            charName.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Fade-Alpha
    /// <summary>
    /// Fade-out end for death: hides the labels and the body, stops the emitters, clears auras, and
    /// resets unrotates under the tank.
    /// </summary>
    private void fadeOutWhenDeath()
    {
        charName.renderer.enabled = false;
        charRank.renderer.enabled = charName.renderer.enabled;
        unrotates.parent = transform;
        unrotates.localPosition = Vector3.zero;
        unrotates.localRotation = Quaternion.identity;
        unrotates.localScale = Vector3.one;
        hideTankBody();
        stopAllEffect();
        resetAuraEffect();
    }

    private void fadeOutWhenHide()
    {
        hideTankBody();
        stopAllEffect();
        resetAuraEffect();
    }

    private void fadeInAfterDeath()
    {
        resetBodyAlpha();
        showTankBody();
        resetAuraEffect();
    }

    private void fadeInAfterHide()
    {
        resetBodyAlpha();
        showTankBody();
    }

    /// <summary>
    /// Steps of 0.02 at 0.1 second intervals take alpha from 1 to 0 in 50 ticks, about 5 seconds.
    /// At zero it stops itself and runs the fade-out callback.
    /// </summary>
    private void fadeOutImpl()
    {
        mCurFadeAlpha -= 0.02f;
        mCurFadeAlpha = Mathf.Max(0f, mCurFadeAlpha);
        setBodyAlpha(mCurFadeAlpha);
        if (mCurFadeAlpha <= 0f)
        {
            mCurFadeAlpha = 0f;
            CancelInvoke("fadeOutImpl");
            if (null != mFadeOutCallback)
            {
                mFadeOutCallback();
            }
        }
    }

    private void fadeInImpl()
    {
        mCurFadeAlpha += 0.02f;
        mCurFadeAlpha = Mathf.Min(1f, mCurFadeAlpha);
        setBodyAlpha(mCurFadeAlpha);
        if (mCurFadeAlpha >= 1f)
        {
            mCurFadeAlpha = 1f;
            CancelInvoke("fadeInImpl");
            if (null != mFadeInCallback)
            {
                mFadeInCallback();
            }
        }
    }

    /// <summary>
    /// Cancelling the opposite fade first keeps the two timers from pulling the shared alpha both
    /// ways.
    /// </summary>
    public void fadeOut()
    {
        CancelInvoke("fadeInImpl");
        InvokeRepeating("fadeOutImpl", 0f, 0.1f);
    }

    public void fadeIn()
    {
        CancelInvoke("fadeOutImpl");
        InvokeRepeating("fadeInImpl", 0f, 0.1f);
    }

    /// <summary>
    /// Jumps straight to zero alpha and the hidden state, without a timer or callback.
    /// </summary>
    public void stealthAtOnce()
    {
        CancelInvoke("fadeInImpl");
        CancelInvoke("fadeOutImpl");
        mCurFadeAlpha = 0f;
        setBodyAlpha(mCurFadeAlpha);
        fadeOutWhenHide();
    }

    /// <summary>
    /// Enemies fade out fully and are then hidden, while the own side stays at 0.4 alpha. Turning
    /// it off restores shaders and the body, and hides the aura board unless Invincible is still
    /// active.
    /// </summary>
    public void stealthAuraEffect(bool enable)
    {
        if (enable)
        {
            gameAuras.Add(GameAura.Type.Stealth);
            if (GameMaster.Instance.checkPlayerTeam(transform) == PlayerTeam.Enemy)
            {
                mFadeOutCallback = null;
                mFadeOutCallback += fadeOutWhenHide;
                fadeOut();
            }
            else
            {
                setBodyAlpha(0.4f);
            }
            Color col = charName.renderer.material.GetColor("_Color");
            col.a = 0f;
            charName.renderer.enabled = false;
            charRank.renderer.material.SetColor("_BlendColor", Color.clear);
        }
        else
        {
            gameAuras.Remove(GameAura.Type.Stealth);
            CancelInvoke("fadeOutImpl");
            resetBodyAlpha();
            showTankBody();
            Color col = charName.renderer.material.GetColor("_Color");
            col.a = 1f;
            if (transform != GameMaster.Instance.getMainPlayer())
                charName.renderer.enabled = true;
            else
                charName.renderer.enabled = false;
            charRank.renderer.material.SetColor("_BlendColor", Color.white);
            if (!hasAura(GameAura.Type.Invincible))
            {
                hideAuraEffect();
            }
        }
    }

    /// <summary>
    /// Only materials whose name starts with "tank", in any case, are changed. The first time a
    /// name is seen, its original shader is cached, then it is swapped for the transparent one and
    /// _BlendColor alpha is set.
    /// </summary>
    public void setBodyAlpha(float alpha)
    {
        mCurFadeAlpha = alpha;
        mTankBody = this.transform.FindChild("body");
        MeshRenderer[] renderers = mTankBody.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in renderers)
        {
            foreach (Material mat in r.materials)
            {
                if (!mat.name.ToLower().StartsWith("tank"))
                {
                    continue;
                }
                if (mat.shader.name.Equals(mTransparentShader.name) == false)
                {
                    if (!mShaderCaches.ContainsKey(mat.name))
                    {
                        mShaderCaches[mat.name] = mat.shader;
                    }
                    mat.shader = mTransparentShader;
                }
                Color blendcol = Color.white;
                blendcol.a = alpha;
                mat.SetColor("_BlendColor", blendcol);
            }
        }
    }

    public void onBodyChanged()
    {

    }

    /// <summary>
    /// Uses the mTankBody found by setBodyAlpha, so that must have run first, and restores each
    /// "tank" material's shader from mShaderCaches.
    /// </summary>
    public void resetBodyAlpha()
    {
        mCurFadeAlpha = 1f;
        MeshRenderer[] renderers = mTankBody.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in renderers)
        {
            foreach (Material mat in r.materials)
            {
                if (!mat.name.ToLower().StartsWith("tank"))
                {
                    continue;
                }
                mat.shader = mShaderCaches[mat.name];
            }
        }
    }
    #endregion

    #region Position Factor

    /// <summary>
    /// A push to apply to target: impulse is an offset and time defaults to 0.2.
    /// </summary>
    public class PositionEfx
    {
        public Transform target;
        public Vector3 impulse = Vector3.zero;
        public float time = 0.2f;

        public PositionEfx()
        {

        }

        public PositionEfx(Vector3 ip, Transform tar)
        {
            impulse = ip;
            target = tar;
            time = 0.2f;
        }

        public PositionEfx(Vector3 ip, Transform tar, float t)
        {
            impulse = ip;
            target = tar;
            time = t;
        }
    };

    /// <summary>
    /// Moves the target back by the impulse and after 0.2 seconds snaps it to local zero, so target
    /// is expected to rest at its parent's origin.
    /// </summary>
    private IEnumerator startPositionEfx(PositionEfx pe)
    {
        effectPlaying = true;
        pe.target.position -= pe.impulse;
        yield return new WaitForSeconds(0.2f);
        if (pe.target != null)
            pe.target.localPosition = Vector3.zero;
        effectPlaying = false;
    }

    /// <summary>
    /// Shared by the position push and the loss of control, so only one of them runs at a time.
    /// While it is set, both push methods are ignored.
    /// </summary>
    bool effectPlaying = false;
    public void playPositionEfx(PositionEfx pe)
    {
        if (template.health <= 0f || effectPlaying)
        {
            return;
        }
        StartCoroutine(startPositionEfx(pe));
    }

    /// <summary>
    /// Scales the impulse by 3000 and applies it at the nearest point on the tank's bounds, so the
    /// hit side is pushed.
    /// </summary>
    public void playImpulseEfx(Vector3 impluse, Vector3 pos)
    {
        if (template.health <= 0f || effectPlaying)
        {
            return;
        }
        pos = rigidbody.ClosestPointOnBounds(pos);
        transform.rigidbody.AddForceAtPosition(impluse * 3000f, pos, ForceMode.Impulse);
    }

    /// <summary>
    /// Sets MoveCtrl.outOfControl for 0.2 seconds; the time argument is not read.
    /// </summary>
    private IEnumerator stratOutOfCtrl(float time)
    {
        effectPlaying = true;
        GetComponent<MoveCtrl>().outOfControl = true;
        yield return new WaitForSeconds(0.2f);
        GetComponent<MoveCtrl>().outOfControl = false;
        effectPlaying = false;
    }
    #endregion
}
