// Stand-in for the game that loads this plug-in: only the members that src/ uses, each doing the
// plain work its callers expect. Whoever plays the host advances Clock.Time and calls the states'
// Update and FixedUpdate. The game's revision is above 34000, so it does not pass the plug-in's
// expiry check.
using System;
using GameData;
using Player;
using UnityEngine;

public static class Clock
{
    public static float Time;
}

public static class LayerManager
{
    public static int MASK_DEFAULT = 1;
}

public static class CellBuildData
{
    public static int GetRevision() => 35000;
}

public static class PlayerChatManager
{
    /// <summary>
    /// Prints the message to the console and ignores both player arguments; the game's
    /// PlayerChatManager shows it in the local in-game chat.
    /// </summary>
    public static void PostChatMessageLocaly(object player, string message, object toPlayer) => Console.WriteLine(message);
}

public class LookCameraController
{
    public Vector2 m_lookInputMouse;

    /// <summary>
    /// An empty body that leaves m_lookInputMouse unused; the game's controller turns the view by
    /// that mouse input here.
    /// </summary>
    public void MouseLookUpdate()
    {
    }
}

public class FPS_RecoilSystem
{
    /// <summary>
    /// Returns the kick: a random direction from the two scales, with a random power as its length.
    /// </summary>
    public Vector2 ApplyRecoil(bool resetSimilarity, RecoilDataBlock recoilData)
    {
        Vector2 kick = new Vector2(recoilData.verticalScale.GetRandom(), recoilData.horizontalScale.GetRandom());
        kick.Normalize();
        return kick * recoilData.power.GetRandom();
    }
}

/// <summary>
/// One locomotion state of a player. Each state declares the methods that the patches name.
/// </summary>
public class PLOC_Base
{
    public static Vector3 m_horVelInputCurrent;

    public PlayerAgent m_owner;

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void FixedUpdate()
    {
    }

    public void UpdateHorizontalVelocityOnGround(float moveSpeed)
    {
        m_owner.Locomotion.HorizontalVelocity = GetHorizontalVelocityFromInput(moveSpeed);
    }

    /// <summary>
    /// The input is the owner's facing.
    /// </summary>
    public Vector3 GetHorizontalVelocityFromInput(float moveSpeed)
    {
        m_horVelInputCurrent = m_owner.transform.forward * moveSpeed;
        return m_horVelInputCurrent;
    }
}

public class PLOC_Stand : PLOC_Base
{
    public override void Enter()
    {
    }

    public override void Exit()
    {
    }

    public override void Update()
    {
        UpdateHorizontalVelocityOnGround(m_owner.PlayerData.walkMoveSpeed);
        if (m_owner.Locomotion.IsRunning && !m_owner.FPItemHolder.WieldedItem.IsReloading)
            m_owner.Locomotion.ChangeState(PlayerLocomotion.PLOC_State.Run);
    }
}

public class PLOC_Crouch : PLOC_Base
{
    public override void Enter()
    {
    }

    public override void Exit()
    {
    }

    public override void FixedUpdate()
    {
        m_owner.Locomotion.HorizontalVelocity = GetHorizontalVelocityFromInput(m_owner.PlayerData.crouchMoveSpeed);
    }
}

public class PLOC_Run : PLOC_Base
{
    public float m_speedScale = 1;
    public float m_enterTime;

    public override void Enter()
    {
        CommonEnter();
    }

    public void CommonEnter()
    {
        m_enterTime = Clock.Time;
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
        m_owner.Locomotion.HorizontalVelocity = GetHorizontalVelocityFromInput(m_owner.PlayerData.runMoveSpeed * m_speedScale);
    }
}

public class PLOC_Jump : PLOC_Base
{
    public float m_maxHorizontalVelocity;

    public override void Enter()
    {
    }
}

public class PLOC_Fall : PLOC_Base
{
    public float m_maxHorizontalVelocity;

    public override void Enter()
    {
    }
}

namespace SNetwork
{
    public static class SNet
    {
        public static object LocalPlayer;
    }
}

namespace GameData
{
    public class MinMaxValue
    {
        public float Min;
        public float Max;

        public float GetRandom() => Min + (Max - Min) * Random.Shared.NextSingle();
    }

    public class RecoilDataBlock
    {
        public MinMaxValue horizontalScale = new MinMaxValue();
        public MinMaxValue verticalScale = new MinMaxValue();
        public MinMaxValue power = new MinMaxValue();
    }

    public class PlayerDataBlock
    {
        public float walkMoveSpeed;
        public float runMoveSpeed;
        public float airMoveSpeed;
        public float crouchMoveSpeed;
    }
}

namespace Gear
{
    public class BulletWeapon
    {
        public FirstPersonItemHolder FPItemHolder;
        public PlayerAgent Owner;

        /// <summary>
        /// Does nothing; the game's BulletWeapon.Fire shoots a round.
        /// </summary>
        public void Fire()
        {
        }
    }
}

namespace Player
{
    public class ItemEquippable
    {
        public bool IsReloading;
    }

    public class FirstPersonItemHolder
    {
        public ItemEquippable WieldedItem = new ItemEquippable();
        public bool IsRunning;
        public bool ItemAimTrigger;
    }

    public class PlayerCharacterController
    {
        public Vector3 m_lastActualFixedMove;
    }

    public class PlayerEnemyCollision
    {
        public float MoveSpeedModifier = 1;
    }

    public class PlayerAgent
    {
        public Transform transform = new Transform();
        public PlayerLocomotion Locomotion;
        public PlayerDataBlock PlayerData = new PlayerDataBlock();
        public PlayerCharacterController PlayerCharacterController = new PlayerCharacterController();
        public PlayerEnemyCollision EnemyCollision = new PlayerEnemyCollision();
        public FirstPersonItemHolder FPItemHolder = new FirstPersonItemHolder();
        public bool IsLocallyOwned;

        public PlayerAgent()
        {
            Locomotion = new PlayerLocomotion(this);
        }
    }

    public class PlayerLocomotion
    {
        public enum PLOC_State
        {
            Stand,
            Crouch,
            Run,
            Jump,
            Fall
        }

        public PLOC_State m_currentStateEnum;
        public PLOC_State m_lastStateEnum;
        public Vector3 HorizontalVelocity;
        public Vector3 VerticalVelocity;
        public bool IsRunning;

        /// <summary>
        /// One object per state, in the order of PLOC_State.
        /// </summary>
        public PLOC_Base[] m_states;

        public PlayerLocomotion(PlayerAgent owner)
        {
            m_states = new PLOC_Base[] { new PLOC_Stand(), new PLOC_Crouch(), new PLOC_Run(), new PLOC_Jump(), new PLOC_Fall() };
            foreach (PLOC_Base state in m_states)
                state.m_owner = owner;
        }

        public void ChangeState(PLOC_State state)
        {
            m_lastStateEnum = m_currentStateEnum;
            m_currentStateEnum = state;
            m_states[(int)m_lastStateEnum].Exit();
            m_states[(int)state].Enter();
        }
    }

    public class PlayerInventoryBase
    {
        public PlayerAgent Owner;

        public bool CanReloadCurrent() => !Owner.Locomotion.IsRunning;
    }
}
