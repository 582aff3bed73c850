using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SQLSurfer.Tests
{
	/// <summary>
	/// Reaches the forms' controls and handlers as the user's clicks do.
	/// </summary>
	static class Forms
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static T Get<T>(object form, string field)
		{
			return (T)form.GetType().GetField(field, Private).GetValue(form);
		}

		public static void Call(object target, string method, params object[] args)
		{
			Type type = target as Type ?? target.GetType();
			type.GetMethod(method, Private).Invoke(target is Type ? null : target, args);
		}

		public static void Click(object form, string handler)
		{
			Call(form, handler, null, EventArgs.Empty);
		}

		/// <summary>
		/// Runs act on the next modal form that it has not seen, once it is up, in place of any act still waiting.
		/// </summary>
		public static void WhenShown(Action<Form> act)
		{
			Application.Idle -= idle;
			idle = delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Visible && form.Modal && form.Tag == null)
					{
						Application.Idle -= idle;
						form.Tag = "seen";
						act(form);
						return;
					}
				}
			};
			Application.Idle += idle;
		}

		static EventHandler idle;
	}
}
