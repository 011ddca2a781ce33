using System;
using System.Xml.Schema;
using System.Runtime.Serialization;

namespace LoCoL
{
	/// <summary>
	/// Предоставляет доступ к ID и имени объекта.
	/// </summary>
	[Serializable]
	public abstract class NamedObject : ISerializable
	{
		int m_ID;
		string m_Name;

		/// <summary>
		/// Создает экземпляр клааса.
		/// </summary>
		/// <param name="id">ID объекта.</param>
		/// <param name="name">Имя объекта.</param>
		protected NamedObject( int id, string name )
		{
			m_ID = id;
			m_Name = name;

			// An empty or missing name is replaced so Name is never null or empty on a newly built
			// object; a deserialized object keeps whatever was stored.
			if ( m_Name == null || m_Name == "" )
				m_Name = "Noname";
		}

		/// <summary>
		/// Создает экземпляр объекта, извлека из потока его состояние..
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		protected NamedObject( SerializationInfo info, StreamingContext context )
		{
			m_ID = (int) info.GetValue( "ID", typeof( int ) );
			m_Name = (string) info.GetValue( "Name", typeof( string ) );
		}

		/// <summary>
		/// Saves the state of this object to the stream.
		/// </summary>
		/// <param name="info">Information.</param>
		/// <param name="context">Context.</param>
		public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue( "ID", m_ID );
			info.AddValue( "Name", m_Name );
		}

		/// <summary>
		/// ID объекта.
		/// </summary>
		public int ID
		{
			get { return m_ID; }
		}

		/// <summary>
		/// Имя объекта.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
		}

		/// <summary>
		/// Преобразует данные к строке.
		/// </summary>
		/// <returns>Строка с данными.</returns>
		public override string ToString()
		{
			return ID.ToString() + "(" + Name + ")";
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		public override bool Equals(object obj)
		{
			NamedObject o = obj as NamedObject;

			if ( o == null )
				return false;

			// Equality needs both ID and Name to match, so two objects with the same ID but
			// different names are distinct.
			return ( this.m_ID == o.m_ID && this.m_Name == o.m_Name );
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		public override int GetHashCode()
		{
			// Built from the same two fields that Equals compares, so equal objects hash alike;
			// for example ID 2 gives 18 XOR (name hash * 11).
			return this.m_ID.GetHashCode() * 9 ^ this.m_Name.GetHashCode() * 11;
		}
	}
}
