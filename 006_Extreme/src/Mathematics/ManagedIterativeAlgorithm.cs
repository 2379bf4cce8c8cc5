namespace Extreme.Mathematics {

	using System;
	using System.Diagnostics;

	/// <summary>
	/// Representa un algoritmo iterativo implanté uniquement en code manage, avec une interface standard pour la convergence.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Un algoritmo itératif standard tente de converger vers un résultat en appliquant une séquence d'étapes itératives jusqu'à atteindre
	/// un nombre maximal d'itérations ou jusqu'à ce que la différence entre deux étapes successives atteinte un critère de convergence.
	/// Les bibliothèque Extreme.Numerics fournit plusieurs algoritmes itératifs puissants pour les différents domaines du calcul numérique.
	/// La classe ManagedIterativeAlgorithm permet de définir un algorithme itérativement simple, sans à nécessiter à distinguer
	/// la dans la convergence afin de pouvoir identifier les erreurs comme <i>aucun résultat</i>, <i>frontiers de tolérance insuffisantes</i>
	/// etc. ManagedIterativeAlgorithm est une bonne abstraction d'algoritmes numériques qui convergent plus simplement tels les
	/// résolutions à la méthode de Newton.
	/// </para>
	/// </remarks>
	[DebuggerDisplay("Iteration={IterationsNeeded}, Error={EstimatedError}")]
	public abstract class ManagedIterativeAlgorithm : IterativeAlgorithm {
		ConvergenceTest convergenceTest;

		/// <summary>
		/// Lorsque surchargé dans une classe dérivée, effectue une itération.
		/// </summary>
		protected abstract void Iterate();

		/// <summary>
		/// Gets or sets the convergence test (similarly to the stopping condition in Newton's algorithm).
		/// </summary>
		public ConvergenceTest ConvergenceTest {
			get { return convergenceTest; }
			set { convergenceTest = value; }
		}

		/// <summary>
		/// Gets the estimated error from the last algorithm execution.
		/// </summary>
		/// <remarks>
		/// <para>Numerical algorithms, even precise deterministic algorithms for simple functions on small datasets, always have
		/// an inherent error. Certain heuristic algorithms, such as Monte Carlo integration or simulated annealing, may rely
		/// entirely on error estimates to provide a result.</para>
		/// </remarks>
		public override double EstimatedError {
			get {
				// Without a convergence test there is no error estimate, so NaN is reported.
				if (convergenceTest != null) {
					return convergenceTest.Error;
				} else {
					return Double.NaN;
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the ManagedIterativeAlgorithm class.
		/// </summary>
		protected ManagedIterativeAlgorithm() {
		}


		/// <summary>
		/// Lorsque surchargé dans une classe dérivée, permet l'initialisation lors de l'exécution du algorithme.
		/// </summary>
		protected virtual void OnInit() {
		}

		/// <summary>
		/// Lorsque surchargé dans une classe dérivée, modifie le statut de l'algorithme lors de la test de convergence.
		/// </summary>
		/// <returns>L'AlgorithmStatus de résultat de l'algorithme.</returns>
		/// <remarks>
		/// <para>Par défaut, la convergence est vérifiée dans l'objet passé en attribut ConvergenceTest, sauf si le status
		/// est différent de Busy.</para>
		/// </remarks>
		protected virtual AlgorithmStatus TestConvergence() {
			// If Iterate or OnInit sets a status other than Busy, that status is kept and the loop
			// ends.
			if (status != AlgorithmStatus.Busy) {
				return status;
			} else if (convergenceTest == null) {
				// Without a convergence test the loop ends only at the evaluation or iteration
				// limit, or when a derived class changes status.
				return AlgorithmStatus.Busy;
			} else {
				return convergenceTest.TestConvergence();
			}
		}

		/// <summary>
		/// Lorsque surchargé dans une classe dérivée, permette l'exécution du code après convergence.
		/// </summary>
		protected virtual void OnConvergence() {
		}

		protected virtual void OnFailure() {

		}

		/// <summary>
		/// Exécute cet algorithme.
		/// </summary>
		protected void Run() {
			// Evaluations are reset before OnInit, so evaluations made in OnInit count toward the
			// limit. Iterations are reset after OnInit, so OnInit cannot change the starting
			// count.
			status = AlgorithmStatus.Busy;
			evaluations = 0;
			OnInit();
			iterations = 0;

			// Convergence is tested before the limits. A result reached on the last allowed
			// iteration is reported as Converged, not as a limit failure.
			while ((status = TestConvergence()) == AlgorithmStatus.Busy) {
				// The limits are checked only before each Iterate call, so one iteration may push
				// evaluations past MaxEvaluations.
				if (evaluations >= MaxEvaluations) {
					status = AlgorithmStatus.EvaluationLimitExceeded;
					break;
				}
				if (iterations >= MaxIterations) {
					status = AlgorithmStatus.IterationLimitExceeded;
					break;
				}

				Iterate();
				iterations++;
			}

			if (status == AlgorithmStatus.Converged) {
				OnConvergence();
			} else {
				// When an exception is thrown, OnFailure is never reached.
				if (this.ThrowExceptionOnFailure) {
					ThrowConvergenceException();
				}

				OnFailure();
			}
		}

		internal static InvalidOperationException NoInitialGuessException() {
			return new InvalidOperationException(Resources.GetString("solveNoInitialGuess"));
		}

		internal static InvalidOperationException BadInitialGuessException(Exception innerException) {
			return new InvalidOperationException(Resources.GetString("solveInvalidInitialGuess"), innerException);
		}
	}
}
