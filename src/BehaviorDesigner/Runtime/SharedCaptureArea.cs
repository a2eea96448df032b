/*
 * Wraps a CaptureArea as a Behavior Designer shared variable, so that tree tasks such as
 * FindCapturebleArea can pass a found area on to other tasks.
 */
using System;
using UnityEngine;

#region OMIT
namespace BehaviorDesigner.Runtime
{
    [Serializable]
	public class SharedCaptureArea : SharedVariable
	{
		[SerializeField]
		private CaptureArea mValue;

        public CaptureArea Value
		{
			get 
            {
                
                return mValue; 
            }
			set 
            {
                mValue = value;
             
            }
		}

		public override object GetValue()
		{
			return mValue;
		}

		public override void SetValue(object value)
		{
			mValue = (CaptureArea)value;
   
		}

		/// <summary>
		/// Shows the area's name, or "null" when no area is set.
		/// </summary>
		public override string ToString() { return mValue == null ? "null" : mValue.name; }

		/// <summary>
		/// Lets a CaptureArea be assigned directly where a SharedCaptureArea is expected.
		/// </summary>
		public static implicit operator SharedCaptureArea(CaptureArea value) { SharedCaptureArea sharedVariable = new SharedCaptureArea(); sharedVariable.SetValue(value); return sharedVariable; }
    }
}
#endregion
