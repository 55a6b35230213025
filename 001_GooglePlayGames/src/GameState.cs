using System;

/// <summary>
/// Flag bits 1, 2, 4, 8, 16 and 32 can combine, e.g. Serve | Normal = 17. The value 0 has no name.
/// </summary>
[FlagsAttribute]
public enum GameState
{
	Serve = 1 << 0,
	DefendServe = 1 << 1,
	CounterAttack = 1 << 2,
	DefendCounterAttack = 1 << 3,
	Normal = 1 << 4,
	Attacking = 1 << 5,
	All = Serve | DefendServe | CounterAttack | DefendCounterAttack | Normal | Attacking
}
