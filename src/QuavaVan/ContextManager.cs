/*
 * Keeps a stack of UI contexts and runs the matching views' lifecycle hooks as screens open and
 * close. Push pauses the view of the current top, then pushes and enters the new one. Pop exits
 * the top view and resumes the one beneath it. Each view is fetched through UIManager by the
 * context's ViewType.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuavaVan
{
	public class ContextManager
	{
		private Stack<BaseContext> _contextStack = new Stack<BaseContext>();

		public static ContextManager Instance { get { return MSingleton<ContextManager>.Instance; } }

		/// <summary>
		/// The constructor is private so instances come from MSingleton, which is allowed to call
		/// non-public constructors.
		/// </summary>
		private ContextManager()
		{
		}

		public void Push(BaseContext nextContext)
		{
			if (this._contextStack.Count != 0)
			{
				BaseContext context = this._contextStack.Peek();
				BaseView view = MSingleton<UIManager>.Instance.GetSingleUI(context.ViewType).GetComponent<BaseView>();
				view.OnPause(context);
			}
			this._contextStack.Push(nextContext);
			BaseView nextView = MSingleton<UIManager>.Instance.GetSingleUI(nextContext.ViewType).GetComponent<BaseView>();
			nextView.OnEnter(nextContext);
		}

		public void Pop()
		{
			// Popping an empty stack calls no hooks.
			if (this._contextStack.Count != 0)
			{
				BaseContext context = this._contextStack.Peek();
				this._contextStack.Pop();
				BaseView view = MSingleton<UIManager>.Instance.GetSingleUI(context.ViewType).GetComponent<BaseView>();
				view.OnExit(context);
			}
			if (this._contextStack.Count != 0)
			{
				BaseContext exposedContext = this._contextStack.Peek();
				BaseView exposedView = MSingleton<UIManager>.Instance.GetSingleUI(exposedContext.ViewType).GetComponent<BaseView>();
				exposedView.OnResume(exposedContext);
			}
		}

		public BaseContext PeekOrNull()
		{
			if (this._contextStack.Count != 0)
			{
				return this._contextStack.Peek();
			}
			return null;
		}
	}
}
