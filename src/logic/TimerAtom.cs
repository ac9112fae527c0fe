using CodeWriter.Async;


namespace Assets.game.logic {
    internal class TimerAtom : Atom<int> {
        class TimeContainer {
            public int time;
        }

        private float m_intervalSeconds;
        private Timer m_timer;

        public TimerAtom(float intervalSeconds)
            : this(intervalSeconds, new TimeContainer()) {

        }

        // We separate constructor into private one because we want to bind the value (time) with the atom
        // else, we could not access the value to update
        private TimerAtom(float intervalSeconds, TimeContainer container)
            : base(() => container.time, (next) => container.time = next) {
            m_intervalSeconds = intervalSeconds;
        }

        /// <summary>
        /// Adds one to the value every interval until OnInactive disposes the timer. The count is
        /// kept, so it resumes from its last value instead of zero.
        /// </summary>
        protected override void OnActive() {
            this.m_timer = CodeWriter.Async.Timer.RunPeriodic(this.m_intervalSeconds, () => this.value++);
        }

        protected override void OnInactive() {
            this.m_timer.Dispose();
        }
    }
}
