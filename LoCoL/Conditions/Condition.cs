using System;
using System.Collections;
using System.Reflection;
using System.Xml.Schema;
using System.Runtime.Serialization;
using LoCoL.Exceptions;

namespace LoCoL.Conditions
{
	/// <summary>
	/// Задает сбтракное правило, которое должно быть выполнено для осуществления
	/// перехода.
	/// </summary>
	[Serializable]
	public abstract class Condition : IEnumerable, IValidCheckable, ISerializable
	{
		/// <summary>
		/// Nodes of the expression tree, in order; children are usually other Condition objects,
		/// and CheckValid requires every node to implement IValidCheckable.
		/// </summary>
		object[] m_Nodes;

		/// <summary>
		/// Вычисляет выражение.
		/// </summary>
		/// <param name="automaton">Автомат.</param>
		public abstract bool Evaluate( Automaton automaton );

		/// <summary>
		/// Создает экземпляр объекта.
		/// </summary>
		/// <param name="nodes">Узлы выражения.</param>
		protected Condition( params object[] nodes )
		{
			// Clones the array so a caller who keeps the params array cannot change the nodes
			// later; a null array argument would throw here.
			m_Nodes = (object[]) nodes.Clone();
		}

		/// <summary>
		/// Создает экземпляр объекта, извлека из потока его состояние..
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		protected Condition( SerializationInfo info, StreamingContext context )
		{
			// Every serialized member is taken as a node, so GetObjectData in subclasses must add
			// no fields other than "Node_i" or the node count will be wrong.
			m_Nodes = new object[ info.MemberCount ];

			for ( int i = 0; i < info.MemberCount; i++ )
				m_Nodes[ i ] = info.GetValue( "Node_" + i, typeof( object ) );
		}

		/// <summary>
		/// Создает экземпляр объекта, извлека из потока его состояние..
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		/// <param name="types">The types.</param>
		protected Condition( SerializationInfo info, StreamingContext context , params Type[] types)
		{
			// types[i] gives the expected type of node i; the array needs at least as many entries
			// as there are serialized nodes.
			m_Nodes = new object[ info.MemberCount ];

			for ( int i = 0; i < info.MemberCount; i++ )
				m_Nodes[ i ] = info.GetValue( "Node_" + i, types[i] );
		}

		/// <summary>
		/// Saves the state of this object to the stream.
		/// </summary>
		/// <param name="info">Information.</param>
		/// <param name="context">Context.</param>
		public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Nodes are stored as "Node_0", "Node_1", ... so the constructors can read them back
			// by index in the same order.
			int i = 0;
			foreach(object value in m_Nodes) {
				info.AddValue( "Node_" + i,  value);
				++i;
			}
		}

		/// <summary>
		/// Возвращает узел выражения.
		/// </summary>
		public object this[int index]
		{
			get
			{
				if ( index < 0 || index >= m_Nodes.Length )
					throw new ConditionException( "Индекс вышел за пределы узлов выражения." );

				return m_Nodes[index];
			}
		}

		/// <summary>
		/// Возвращает перечислитель, который
		/// осуществляет итерацию по узлам выражения.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_Nodes.GetEnumerator();
		}

		/// <summary>
		/// Операция &  выражений.
		/// </summary>
		public static Condition operator & ( Condition c1, Condition c2 )
		{
			// A null operand stands for an absent condition: null & c returns c itself without
			// wrapping, which lets conditions be built up from a null start.
			if ( c1 == null )
				return c2;

			if ( c2 == null )
				return c1;

			return new AndCondition( c1, c2 );
		}

		/// <summary>
		/// Операция | выражений.
		/// </summary>
		public static Condition operator | ( Condition c1, Condition c2 )
		{
			if ( c1 == null )
				return c2;

			if ( c2 == null )
				return c1;

			return new OrCondition( c1, c2 );
		}

		/// <summary>
		/// Операция ^ выражений.
		/// </summary>
		public static Condition operator ^ ( Condition c1, Condition c2 )
		{
			if ( c1 == null )
				return c2;

			if ( c2 == null )
				return c1;

			return new XorCondition( c1, c2 );
		}

		/// <summary>
		/// Операция ! выражений.
		/// </summary>
		public static Condition operator ! ( Condition c )
		{
			// Negating an absent condition leaves it absent (null) rather than producing a
			// condition that is never true.
			if ( c == null )
				return c;

			return new NotCondition( c );
		}

		/// <summary>
		/// Проверяет правильность построения выражения.
		/// </summary>
		/// <param name="args">Дополнительные аргументы.</param>
		public virtual void CheckValid( params object[] args )
		{
			// The automaton is passed through unchanged to every child, so the whole tree is
			// checked against one automaton.
			if ( args.Length != 1 || !( args[0] is Automaton ) )
				throw new CheckValidException( "Метод " + this.GetType().Name + "." +
					MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа Automaton." );

			// Any node that cannot check itself makes the whole expression invalid, including leaf
			// data stored directly as a node.
			foreach ( object o in this )
				if ( o is IValidCheckable )
					( (IValidCheckable) o).CheckValid( args );
				else
					throw new CheckValidException( "Выражение построено неверно или в узлах не переопределен метод CheckValid()." );
		}
	}
}
