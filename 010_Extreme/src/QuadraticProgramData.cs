/*
 * Adds a quadratic term matrix to the FBB base data. The array constructor leaves it null and
 * passes constraintCount to the base ahead of variableCount; the other constructor copies
 * program.O.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
namespace Extreme {
	internal class QuadraticProgramData:FBB {
		internal Matrix<double> QuadraticTerm;
		internal QuadraticProgramData(int variableCount,int constraintCount,double[] objectiveCoefficients,double[] lowerBounds,double[] upperBounds)
			:base(constraintCount,variableCount,objectiveCoefficients,lowerBounds,upperBounds){ }
		internal QuadraticProgramData(QuadraticProgram program):
			base(program){
			this.QuadraticTerm=program.O;
		}
	}
}
