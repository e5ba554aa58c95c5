using System;

namespace QuaneRen.MP2003.CommonUnits.EntityBase {
	/// <summary>
	/// EntityBaseObject — базовый класс для сущностей (объектов).
	/// В конструкторе инициализируется состояние State.
	/// </summary>
	[Serializable]
	public abstract class EntityBaseObject : ICloneable {

		/// <summary>
		/// Состояние объекта
		/// </summary>
		private EntityState state;

		/// <summary>
		/// Конструктор объекта с актуальным состоянием
		/// </summary>
		protected EntityBaseObject() {
			this.state = EntityState.Actual;
		}
		/// <summary>
		/// Конструктор объекта с передачей параметра состояния
		/// </summary>
		protected EntityBaseObject(EntityState state) {
			this.state = state;
		}

		/// <summary>
		/// Состояние объекта
		/// </summary>
		public virtual EntityState State {
			get { return state; }
		}

		/// <summary>
		/// A created object stays Created when changed, so it is still inserted and never updated.
		/// </summary>
		public void SetState(EntityState newState) {
			if (newState == EntityState.Changed && state == EntityState.Created)
				return;
			state = newState;
		}

		/// <summary>
		/// clone parent object
		/// </summary>
		/// <returns>Object clone</returns>
		public virtual object Clone() { throw new NotImplementedException(); }

	}
}
