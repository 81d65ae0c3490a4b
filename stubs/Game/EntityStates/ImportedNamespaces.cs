// Stand-in for the game: entity-state namespaces that the plug-in only imports; each holds the base state of its entity.
namespace EntityStates.GoldGat
{
    public class BaseGoldGatState : BaseState
    {
    }
}

namespace EntityStates.TitanMonster
{
    public class BaseTitanMonsterState : BaseState
    {
    }
}

namespace EntityStates.VagrantMonster
{
    public class BaseVagrantMonsterState : BaseState
    {
    }
}

namespace EntityStates.VoidMegaCrabMonster
{
    public class BaseVoidMegaCrabMonsterState : BaseState
    {
    }
}

namespace EntityStates.VoidMegaCrab.Weapon
{
    public class BaseVoidMegaCrabWeaponState : BaseState
    {
    }
}

namespace EntityStates.Mage.Weapon
{
    public class BaseMageWeaponState : BaseState
    {
    }
}

namespace EntityStates.Missions.Goldshores
{
    public class BaseGoldshoresMissionState : BaseState
    {
    }
}
