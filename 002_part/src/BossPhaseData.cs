using UnityEngine;
using System;

/// <summary>
/// フェイズパターン
/// </summary>
[Serializable]
public class BossPhaseBaseObject 
{
	/// <summary>
	/// フェイズ移動判定タイプ
	/// </summary>
	public BossPhaseType phaseType;
	/// <summary>
	/// 移動ポイント
	/// </summary>
	public GameObject[] actionPoints;

	public bool invincible;
	/// <summary>
	/// フェイズ終了演出
	/// </summary>
	public string phaseEndEffectName;
	/// <summary>
	/// フェイズ変更SE
	/// </summary>
	public AudioClip phaseChangeClip;

	/// <summary>
	/// ショット破壊によるフェイズ終了
	/// </summary>
	public bool shotDestroyPhaseEnd = false;

	/// <summary>
	/// 移動速度
	/// </summary>
	public float runSpeed = 10f;
	
	public int damageLimit = 1000;
	public float timeLimit = 120f;
	public float changeClipVolumeRate = 1;
}


/// <summary>
/// フェイズ動的行動
/// </summary>

[Serializable]
public class BossPhaseDynamicObject 
{
	/// <summary>
	/// 行動のターゲットの種類を設定
	/// </summary>
	public BossTargetType targetType;
	/// <summary>
	/// 判定ごとの行動名を設定
	/// </summary>
	public string name = "DynamicElementName";
	/// <summary>
	/// 攻撃する範囲を指定
	/// </summary>
	public float attackRange = 10;
	/// <summary>
	/// 思考間隔を指定
	/// </summary>
	public float thinkingInterval = 4;
	public float chasingTime = 2;
	
	public BossPhaseDynamicAttack attack;
	public BossPhaseDynamicCounter counter;
	public bool isLookAtEverytime;
	public string spellImageName = string.Empty;//スペルエフェクト
}



/// <summary>
/// フェイズ配置型行動
/// </summary>
[Serializable]
public class BossPhaseStaticObject
{
	/// <summary>
	/// ターゲットの視線
	/// </summary>
	public BossTargetAimType aim;
	/// <summary>
	/// 次の動く行動までの間隔
	/// </summary>
	public float spellInterval = 5;
	/// <summary>
	/// 行動回数
	/// </summary>
	public int intervalSpellingMaxCount = 1;
	/// <summary>
	/// 移動までの待機時間
	/// </summary>
	public float moveWaitTime = 5;

	public bool isRunningToPlayer;

	public float runstopDist = 8;

	public float runToPlayerSpeed = 8;
	public float runToPlayerRadius = 50;

	public int trial = 1;
	public string spellImageName = string.Empty;//スペルエフェクト
	public AnimationClip[] animations;

	public CustomObjectDatas[] customObjectDatas;

	/// <summary>
	/// CustomObjectの名前
	/// </summary>
	[Serializable]
	public class CustomObjectDatas 
	{
		/// <summary>
		/// CustomObjectの名前
		/// </summary>
		public string name;
	}
}


/// <summary>
/// 反撃フェイズデータ
/// </summary>
[Serializable]
public class BossPhaseDynamicCounter : BossPhaseDynamicAttack
{
	/// <summary>
	/// 抽選確率（0-100, 0=>100%）
	/// </summary>
	public int counterProbability;
	/// <summary>
	/// 攻撃力
	/// </summary>
	public int counterDamage = 100;
}




[Serializable]
public class BossPhaseDynamicAttack
{
	/// <summary>
	/// 攻撃アニメーション
	/// </summary>
	public AnimationClip[] animations;
	public CustomObjectDatas[] customObjectDatas;

	/// <summary>
	/// 攻撃時間
	/// </summary>
	public float attackTime = 1f;
	/// <summary>
	/// クールタイム
	/// </summary>
	public float cooldownTime = 2f;

	/// <summary>
	/// CustomObjectの名前
	/// </summary>
	[Serializable]
	public class CustomObjectDatas 
	{
		/// <summary>
		/// CustomObjectの名前
		/// </summary>
		public string name;
		public DynamicAttackPositionType positionType;
	}
}

[Serializable]
public class BossPhaseDynamicDefine
{	
	public string name = string.Empty;
	public int priority = 10;//小さいほど優先度が高い
}
