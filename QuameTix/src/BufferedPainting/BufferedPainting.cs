/*
 * Provides generic building blocks for state-driven buffered painting: a transition keyed by its
 * from and to states, a trigger keyed by its trigger type and state, and event data that hands a
 * state and a Graphics to a paint handler. Both key classes compare and hash only their read-only
 * members. The settable Duration, Bounds and Anchor can therefore change without altering equality
 * or hash codes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BufferedPainting
{
    public class BufferedPaintTransition<TState>
        :
        IEquatable<BufferedPaintTransition<TState>>
    {
        public TState FromState { get; private set; }
        public TState ToState { get; private set; }
        /// <summary>
        /// Duration is settable and left out of Equals and GetHashCode, so two transitions between
        /// the same states with different durations count as equal.
        /// </summary>
        public int Duration { get; set; }

        public BufferedPaintTransition(TState fromState, TState toState, int duration)
        {
            this.FromState = fromState;
            this.ToState = toState;
            this.Duration = duration;
        }

        public override bool Equals(object obj)
        {
            // Null and objects of other types fall through to reference equality from object,
            // which gives false for them.
            if (obj is BufferedPaintTransition<TState>)
                return ((IEquatable<BufferedPaintTransition<TState>>)this).Equals((BufferedPaintTransition<TState>)obj);
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // XOR makes the hash symmetric, so a transition from A to B hashes the same as one
            // from B to A. Equals still tells them apart because it compares each side in its own
            // position. A null state adds 0.
            return ((this.FromState != null) ? this.FromState.GetHashCode() : 0) ^
                   ((this.ToState != null)   ? this.ToState.GetHashCode()   : 0);
        }

        #region IEquatable<BufferedPaintTransition> メンバ

        bool IEquatable<BufferedPaintTransition<TState>>.Equals(BufferedPaintTransition<TState> other)
        {
            return object.Equals(this.FromState, other.FromState) && object.Equals(this.ToState, other.ToState);
        }

        #endregion
    }

    public class VisualStateTrigger<TState>
        :
        IEquatable<VisualStateTrigger<TState>>
    {
        public VisualStateTriggerTypes Type { get; private set; }
        public TState State { get; private set; }
        /// <summary>
        /// Bounds and Anchor are settable and take no part in equality or hashing.
        /// </summary>
        public Rectangle Bounds { get; set; }
        public AnchorStyles Anchor { get; set; }

        /// <summary>
        /// When they are omitted, bounds default to an empty rectangle at the origin and the anchor
        /// defaults to top and left.
        /// </summary>
        public VisualStateTrigger(
            VisualStateTriggerTypes type,
            TState state,
            Rectangle bounds = new Rectangle(),
            AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left)
        {
            this.Type = type;
            this.State = state;
            this.Bounds = bounds;
            this.Anchor = anchor;
        }

        public override bool Equals(object obj)
        {
            if (obj is VisualStateTrigger<TState>)
                return ((IEquatable<VisualStateTrigger<TState>>)this).Equals((VisualStateTrigger<TState>)obj);
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.Type.GetHashCode() ^
                   ((this.State != null) ? this.State.GetHashCode() : 0);
        }

        #region IEquatable<VisualStateTrigger<TState>> メンバ

        bool IEquatable<VisualStateTrigger<TState>>.Equals(VisualStateTrigger<TState> other)
        {
            return this.Type == other.Type && object.Equals(this.State, other.State);
        }

        #endregion
    }

    public class BufferedPaintEventArgs<TState>
        :
        EventArgs
    {
        public TState State { get; private set; }
        public Graphics Graphics { get; private set; }

        public BufferedPaintEventArgs(TState state, Graphics graphics)
        {
            this.State = state;
            this.Graphics = graphics;
        }
    }
}
