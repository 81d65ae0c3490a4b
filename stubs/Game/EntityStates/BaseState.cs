// Stand-in for the game: the base of most entity states, holding the body's combat stats.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;

namespace EntityStates
{
    public class BaseState : EntityState
    {
        public float attackSpeedStat = 1f;
        public float damageStat;
        public float critStat;
        public float moveSpeedStat;

        // Copies the body's current stats; with no body they are left as they are.
        public override void OnEnter()
        {
            base.OnEnter();
            CharacterBody body = characterBody;
            if (body)
            {
                attackSpeedStat = body.attackSpeed;
                damageStat = body.damage;
                critStat = body.crit;
                moveSpeedStat = body.moveSpeed;
            }
        }

        public bool RollCrit() =>
            HookEndpointManager.Run<global::On.EntityStates.BaseState.orig_RollCrit>(MethodBase.GetCurrentMethod(), RollCritBody)(this);

        // Rolls the state's crit chance (percent) through the body's master.
        private static bool RollCritBody(BaseState self)
        {
            CharacterBody body = self.characterBody;
            return body && Util.CheckRoll(self.critStat, body.master);
        }
    }
}
