// Replacement for the Daikon Forge GUI library (df* types): binding a component's event to a method by name, written for this project.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Binds the event named DataSource.MemberName on DataSource.Component to the method named
/// DataTarget.MemberName on DataTarget.Component, from when the binding is enabled or starts
/// (whichever first with both set) until it is destroyed. The method gets the event's arguments
/// when its parameters can take them, else it is called with none.
/// </summary>
public class dfEventBinding : MonoBehaviour {
	private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	[SerializeField] private Component _sourceComponent;
	[SerializeField] private string _sourceMember;
	[SerializeField] private Component _targetComponent;
	[SerializeField] private string _targetMember;

	private EventInfo _boundEvent;
	private Component _boundSource;
	private Delegate _handler;

	public dfComponentMemberInfo DataSource {
		get { return new dfComponentMemberInfo { Component = _sourceComponent, MemberName = _sourceMember }; }
		set {
			_sourceComponent = value != null ? value.Component : null;
			_sourceMember = value != null ? value.MemberName : null;
		}
	}

	public dfComponentMemberInfo DataTarget {
		get { return new dfComponentMemberInfo { Component = _targetComponent, MemberName = _targetMember }; }
		set {
			_targetComponent = value != null ? value.Component : null;
			_targetMember = value != null ? value.MemberName : null;
		}
	}

	public void OnEnable() {
		Bind();
	}

	public void Start() {
		Bind();
	}

	public void OnDestroy() {
		Unbind();
	}

	private void Bind() {
		if (_handler != null || _sourceComponent == null || _targetComponent == null
			|| string.IsNullOrEmpty(_sourceMember) || string.IsNullOrEmpty(_targetMember)) {
			return;
		}
		EventInfo ev = _sourceComponent.GetType().GetEvent(_sourceMember, AnyInstance);
		if (ev == null) {
			throw new MissingMemberException(_sourceComponent.GetType().Name, _sourceMember);
		}
		Type[] eventParameters = ev.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();

		// A method whose parameters the event's arguments can fill, else the parameterless one.
		MethodInfo method = null;
		int[] argumentMap = null;
		foreach (MethodInfo candidate in _targetComponent.GetType().GetMethods(AnyInstance).Where(m => m.Name == _targetMember)) {
			int[] map = MapArguments(candidate.GetParameters(), eventParameters);
			if (map != null && (method == null || map.Length > argumentMap.Length)) {
				method = candidate;
				argumentMap = map;
			}
		}
		if (method == null) {
			throw new MissingMethodException(_targetComponent.GetType().Name, _targetMember);
		}

		ParameterExpression[] parameters = eventParameters.Select(t => Expression.Parameter(t)).ToArray();
		Expression[] arguments = argumentMap.Select(i => (Expression)Expression.Convert(parameters[i], typeof(object))).ToArray();
		Expression body = Expression.Call(Expression.Constant(this), typeof(dfEventBinding).GetMethod("Forward", AnyInstance),
			Expression.Constant(method), Expression.NewArrayInit(typeof(object), arguments));
		_handler = Expression.Lambda(ev.EventHandlerType, body, parameters).Compile();
		_boundEvent = ev;
		_boundSource = _sourceComponent;
		ev.AddEventHandler(_sourceComponent, _handler);
	}

	private void Unbind() {
		if (_handler == null) {
			return;
		}
		_boundEvent.RemoveEventHandler(_boundSource, _handler);
		_handler = null;
	}

	private void Forward(MethodInfo method, object[] arguments) {
		if (_targetComponent == null) {
			return;
		}
		try {
			method.Invoke(_targetComponent, arguments);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	// For each method parameter, the index of the first unused event argument that fits it; null
	// when some parameter has none.
	private static int[] MapArguments(ParameterInfo[] methodParameters, Type[] eventParameters) {
		int[] map = new int[methodParameters.Length];
		bool[] used = new bool[eventParameters.Length];
		for (int i = 0; i < methodParameters.Length; i++) {
			map[i] = -1;
			for (int j = 0; j < eventParameters.Length; j++) {
				if (!used[j] && methodParameters[i].ParameterType.IsAssignableFrom(eventParameters[j])) {
					map[i] = j;
					used[j] = true;
					break;
				}
			}
			if (map[i] < 0) {
				return null;
			}
		}
		return map;
	}
}
