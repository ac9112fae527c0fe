/*
 * Callback signatures for knife throw outcomes and gold gains, plus the skill kinds reported on
 * success.
 */
namespace Assets.game.logic.playground {
    public delegate void KnifeThrowSuccess(int flips, bool isPerfect, SkillType skill);
    public delegate void KnifeThrowFail(float deltaAngle);
    public delegate void GoldAdded(GoldStat stat);
    public enum SkillType { None, PerfectDeflection, SuccessDeflection }
}
