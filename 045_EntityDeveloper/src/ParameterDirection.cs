namespace EntityDeveloper
{
	public enum ParameterDirection
	{
		/// <summary>
		/// Values start at 1, and InputOutput (3) equals Input | Output.
		/// </summary>
		Input = 1,
		Output = 2,
		InputOutput = 3,
		// The value a function returns, where a server reports it as a parameter.
		ReturnValue = 6,
		In = Input,
		Out = Output,
	}
}
