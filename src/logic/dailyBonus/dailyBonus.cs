/*
 * Tracks a repeating gold bonus. A stored first flag picks the first or the default award, and a
 * stored last-claim time plus that award's interval gives the time left. Take claims the bonus
 * once the time left is zero, restarts the wait and draws a random gold amount from the award.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.dailyBonus
{
    public class DailyBonus
    {
        private readonly Assets.game.model.dailyBonus.DailyBonusDef m_def;
        private TimerAtom m_timer;

        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private CodeWriter.Async.Atom<bool> m_isFirst;
        private CodeWriter.Async.Atom<DateTime> m_lastTime;

        public DailyBonus(Assets.game.model.dailyBonus.DailyBonusDef def)
        {
            m_def = def;
            m_timer = new TimerAtom(1f);
            m_isFirst = AtomStorage.BoolValue(m_storage, "dbf", true);
            m_lastTime = AtomStorage.DateTimeValue(m_storage, "dbl", default(DateTime));
            // A stored default time means no time has been kept yet, so the wait starts now.
            if (m_lastTime.value == default(DateTime))
            {
                m_lastTime.value = DateTime.Now;
            }

            // The lambda reads timeLeft when it is evaluated, not when it is built, so assigning
            // timeLeft afterwards works.
            hasBonus = Atom.Func<bool>(() => timeLeft.value == TimeSpan.Zero);
            timeLeft = Atom.Func(() =>
            {
                TimeSpan span = DateTime.Now - m_lastTime.value;
                // With a 1440-minute interval and 1000 minutes gone, 440 minutes remain. The timer
                // is read only while waiting.
                TimeSpan requiredSpan = TimeSpan.FromMinutes(GetAward().intervalMinutes);
                if (span >= requiredSpan)
                {
                    return TimeSpan.Zero;
                }
                m_timer.Get();
                return requiredSpan - span;
            });
        }        

        public IAtom<bool> hasBonus { get; private set; }
        public IAtom<TimeSpan> timeLeft { get; private set; }

        private Assets.game.model.dailyBonus.DailyBonusAwardDef GetAward()
        {
            return m_isFirst.value ? m_def.firstAward : m_def.defaultAward;
        }

        public void GrantFirst()
        {
            if (!m_isFirst.value)
            {
                return;
            }
            // Backdated by the first interval, so the first bonus is ready at once; a stored
            // default (MinValue) would read as a fresh install at the next start.
            m_lastTime.value = DateTime.Now.AddMinutes(-GetAward().intervalMinutes);
        }

        public Future<DailyBonusReward> Take()
        {
            return Future.Run(() =>
            {
                if (!hasBonus.value)
                {
                    throw new InvalidOperationException();
                }
                // The award is taken before the first flag is cleared, so the first claim pays
                // from firstAward. The integer Random.Range can pick any index of awards.
                Assets.game.model.dailyBonus.DailyBonusAwardDef award = GetAward();
                m_lastTime.value = DateTime.Now;
                if (m_isFirst.value)
                {
                    m_isFirst.value = false;
                }
                int gold = award.awards[UnityEngine.Random.Range(0, award.awards.Length)];
                return new DailyBonusReward
                {
                    gold = gold
                };
            });
        }
    }
}
