using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace EvteLin.Forms.Controls.BufferedPainting
{
  /// <summary>
  /// Triggers when painting should animate between states.
  /// </summary>
  /// <typeparam name="TState"></typeparam>
  public class BufferedPaintTransition<TState> : IEquatable<BufferedPaintTransition<TState>>
  {
    /// <summary>
    /// State to animate from.
    /// </summary>
    public TState FromState { get; private set; }

    /// <summary>
    /// State to animate to.
    /// </summary>
    public TState ToState { get; private set; }

    /// <summary>
    /// Transition duration.
    /// </summary>
    public int Duration { get; set; }

    /// <summary>
    /// Initializes <see cref="BufferedPaintTransition{TState}"/>
    /// </summary>
    /// <param name="fromState">State to animate from.</param>
    /// <param name="toState">State to animate to.</param>
    /// <param name="duration">Duration of animation.</param>
    public BufferedPaintTransition(TState fromState, TState toState, int duration)
    {
      FromState = fromState;
      ToState = toState;
      Duration = duration;
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      // Equality uses only FromState and ToState. Transitions that differ only in Duration count
      // as equal.
      if (obj is BufferedPaintTransition<TState>)
      {
        return ((IEquatable<BufferedPaintTransition<TState>>) this).Equals((BufferedPaintTransition<TState>) obj);
      }

      // Any other type falls back to reference equality, which is false for null.
      return base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      // Null states hash as a boxed 0. XOR gives swapped from/to pairs the same hash, but Equals
      // still tells them apart.
      return ((object) FromState ?? 0).GetHashCode() ^ ((object) ToState ?? 0).GetHashCode();
    }

    /// <summary>
    /// other is dereferenced without a null check, so callers must pass an instance.
    /// </summary>
    bool IEquatable<BufferedPaintTransition<TState>>.Equals(
      BufferedPaintTransition<TState> other)
    {
      return Equals(FromState, other.FromState) && Equals(ToState, other.ToState);
    }
  }

  /// <summary>
  /// Triggers when painting specified state should change.
  /// </summary>
  /// <typeparam name="TState">Type of state.</typeparam>
  public class VisualStateTrigger<TState> : IEquatable<VisualStateTrigger<TState>>
  {
    /// <summary>
    /// Type of visual state.
    /// </summary>
    public VisualStateTriggerTypes Type { get; private set; }

    /// <summary>
    /// Visual state.
    /// </summary>
    public TState State { get; private set; }

    /// <summary>
    /// Bounds of visual state.
    /// </summary>
    public Rectangle Bounds { get; set; }

    /// <summary>
    /// Anchor of visual state.
    /// </summary>
    public AnchorStyles Anchor { get; set; }

    /// <summary>
    /// Initializes <see cref="VisualStateTrigger{TState}"/>
    /// </summary>
    /// <param name="type">Type of visual state.</param>
    /// <param name="state">Visual state.</param>
    /// <param name="bounds">State bounds.</param>
    /// <param name="anchor">State anchor.</param>
    public VisualStateTrigger(VisualStateTriggerTypes type, TState state, 
      Rectangle bounds = default(Rectangle), 
      AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left)
    {
      Type = type;
      State = state;
      Bounds = bounds;
      Anchor = anchor;
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      // Equality uses only Type and State. Bounds and Anchor are ignored, so triggers with
      // different bounds still match.
      if (obj is VisualStateTrigger<TState>)
      {
        return ((IEquatable<VisualStateTrigger<TState>>) this).Equals((VisualStateTrigger<TState>)obj);
      }

      return base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      // Bounds and Anchor are left out here as well, which keeps the hash consistent with Equals.
      return Type.GetHashCode() ^ ((object) State ?? 0).GetHashCode();
    }

    bool IEquatable<VisualStateTrigger<TState>>.Equals(
      VisualStateTrigger<TState> other)
    {
      return Type == other.Type && Equals(State, other.State);
    }
  }

  /// <summary>
  /// <see cref="BufferedPainter{TState}.Paint"/> event args.
  /// </summary>
  /// <typeparam name="TState">Type of state.</typeparam>
  public class BufferedPaintEventArgs<TState> : EventArgs
  {
    /// <summary>
    /// Visual state.
    /// </summary>
    public TState State { get; private set; }

    /// <summary>
    /// Buffer graphics.
    /// </summary>
    public Graphics Graphics { get; private set; }

    /// <summary>
    /// Initializes <see cref="BufferedPaintEventArgs{TState}"/>
    /// </summary>
    /// <param name="state">Visual state.</param>
    /// <param name="graphics">Buffer graphics.</param>
    public BufferedPaintEventArgs(TState state, Graphics graphics)
    {
      State = state;
      Graphics = graphics;
    }
  }
}
