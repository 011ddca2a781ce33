using System;
using System.Runtime.Serialization;

namespace LoCoL.Conditions
{
	/// <summary>
	/// Задает правило <BR/>c1 & c2<BR/> , которое вычисляется только тогда, когда вычислены
	/// составляющие его правила c1 и c2.
	/// </summary>
	[Serializable]
	public class AndCondition : Condition, ISerializable
	{
		/// <summary>
		/// Создает экземпляр объекта и инициализирует составляющие его правила.
		/// </summary>
		/// <param name="c1">Составляющее правило current condition (c1).</param>
		/// <param name="c2">Составляющее правило other condition (c2).</param>
		public AndCondition( Condition c1,  Condition c2 ) : base( new object[] {  c1, c2 })
		{
		}

		/// <summary>
		/// Создает экземпляр объекта, извлека из потока его состояние..
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		protected AndCondition( SerializationInfo info, StreamingContext context ) : base( info, context )
		{
		}

		/// <summary>
		/// Saves the state of this object to the stream.
		/// </summary>
		/// <param name="info">Information.</param>
		/// <param name="context">Context.</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
		}

		/// <summary>
		/// Вычисляет выражение.
		/// </summary>
		/// <param name="automaton">Автомат.</param>
		public override bool Evaluate(  Automaton automaton )
		{
			// Short-circuit: the second operand is not evaluated, and its input variables are not
			// queried, when the first is false.
			return ( (Condition) this[0] ).Evaluate( automaton ) && ( (Condition) this[1] ).Evaluate( automaton );
		}
	}
}
