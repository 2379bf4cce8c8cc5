/*
 * Maintains a set of constraint rows (unit vectors for single variables, then general rows), their
 * bounds and a per-row EP state, plus an ordered list of rows currently held active. The
 * constructor builds the rows in one of two layouts: with splitBounds, rows with equal finite
 * bounds come first and every other bound becomes its own one-sided row; otherwise each row keeps
 * both bounds. A caller uses the ratio test in GetStepLength and the GetMostViolated overloads to
 * choose a row, then AddActive or RemoveActive to change the set. GetActiveMatrix and
 * GetActiveRightHandSide then read the active rows in activeIndices order.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
namespace Extreme {
	internal class ActiveSet {
		private int variableCount;
		private int constraintCount;
		private double[] lowerBounds;
		private double[] upperBounds;
		/// <summary>
		/// Order matters: position i here is column i of GetActiveMatrix and entry i of
		/// GetActiveRightHandSide.
		/// </summary>
		private List<int> activeIndices;
		public Vector<double>[] ConstraintVectors;
		public double[] ConstraintNorms;
		/// <summary>
		/// Counted only in the split layout, where rows 0..EqualityCount-1 hold the rows whose two
		/// bounds were equal; it stays 0 otherwise.
		/// </summary>
		public int EqualityCount;
		public EP[] States;
		private double tolerance;
		public ActiveSet(QuadraticProgramData problem):this(problem,false){ }
		public ActiveSet(QuadraticProgramData problem,bool splitBounds){
			tolerance=1.4901161193847656E-08;
			constraintCount=problem.V;
			variableCount=problem.Z;
			EqualityCount=0;
			int rangeCount=0;
			int freeCount=0;
			Vector<double>[] linearConstraints=problem.Z();
			if(splitBounds){
				for(int k = 0; k < problem.aff.Length; k++){
					if(Elementary.IsFinite(problem.aff[k])&&Elementary.IsFinite(problem.afg[k])){
						if(problem.aff[k]==problem.afg[k]){
							EqualityCount++;
						} else{
							rangeCount++;
						}
					} else if(!Elementary.IsFinite(problem.aff[k])&&!Elementary.IsFinite(problem.afg[k])){
						freeCount++;
					}
				}
				// Each row with two distinct finite bounds becomes two rows and each row with no
				// finite bound becomes none, so the row count grows by rangeCount minus freeCount.
				constraintCount+=(rangeCount-freeCount);
				lowerBounds=new double[variableCount+constraintCount];
				States=new EP[variableCount+constraintCount];
				ConstraintVectors=new Vector<double>[variableCount+constraintCount];
				int equalityIndex=0;
				// Equality rows fill the front of the arrays and inequality rows follow them, so
				// both cursors run in one pass.
				int inequalityIndex = EqualityCount;
				for(int k = 0; k < problem.aff.Length; k++){
					if(Elementary.IsFinite(problem.aff[k])){
						if(Elementary.IsFinite(problem.afg[k])){
							if(problem.aff[k]==problem.afg[k]){
								lowerBounds[equalityIndex]=problem.aff[k];
								States[equalityIndex]=EP.Z;
								ConstraintVectors[equalityIndex]=k<variableCount?Vector.CreateSparseUnitVector<double>(variableCount,k,ArrayMutability.Immutable):linearConstraints[k-variableCount];
								equalityIndex++;
							} else {
								lowerBounds[inequalityIndex]=problem.aff[k];
								States[inequalityIndex]=EP.V;
								ConstraintVectors[inequalityIndex]=k<variableCount?Vector.CreateSparseUnitVector<double>(variableCount,k,ArrayMutability.Immutable):linearConstraints[k-variableCount];
								inequalityIndex++;
								// An upper bound u becomes the lower-bound row -a·x >= -u; for
								// example 1 <= x <= 4 yields rows x >= 1 and -x >= -4.
								lowerBounds[inequalityIndex]=-problem.afg[k];
								States[inequalityIndex]=EP.V;
								ConstraintVectors[inequalityIndex]=-(k<variableCount?Vector.CreateSparseUnitVector<double>(variableCount,k,ArrayMutability.Immutable):linearConstraints[k-variableCount]);
								inequalityIndex++;
							}
						} else{
							lowerBounds[inequalityIndex]=problem.aff[k];
							States[inequalityIndex]=EP.V;
							ConstraintVectors[inequalityIndex]=k<variableCount?Vector.CreateSparseUnitVector<double>(variableCount,k,ArrayMutability.Immutable):linearConstraints[k-variableCount];
							inequalityIndex++;
						}
					} else if(Elementary.IsFinite(problem.afg[k])){
						lowerBounds[inequalityIndex]=-problem.afg[k];
						States[inequalityIndex]=EP.V;
						ConstraintVectors[inequalityIndex]=-(k<variableCount?Vector.CreateSparseUnitVector<double>(variableCount,k,ArrayMutability.Immutable):linearConstraints[k-variableCount]);
						inequalityIndex++;
					}
				}
				ConstraintNorms=new double[variableCount+constraintCount];
				for(int k = 0; k < ConstraintNorms.Length; k++){
					ConstraintNorms[k]=ConstraintVectors[k].Norm();
				}
			} else {
				lowerBounds=problem.aff;
				upperBounds=problem.afg;
				States=new EP[variableCount+constraintCount];
				for(int k = 0; k < States.Length; k++){
					States[k]=EP.O;
				}
				// Rows with neither bound finite keep EP.O; every other row is marked EP.V.
				for(int k = 0; k < variableCount+constraintCount; k++){
					if(!Elementary.IsFinite(problem.aff[k])&&!Elementary.IsFinite(problem.afg[k]))
						continue;
					States[k]=EP.V;
				}
				ConstraintVectors=new Vector<double>[variableCount+constraintCount];
				// General rows go after the variableCount unit-vector slots, so row index
				// variableCount+i is general constraint i.
				Array.Copy(linearConstraints,0,ConstraintVectors,variableCount,constraintCount);
				ConstraintNorms=new double[variableCount+constraintCount];
				// Only variable slots whose state differs from default(EP) get a unit vector, with
				// norm 1.
				for(int k = 0; k < variableCount; k++)
					if(States[k]!=default(EP)){
						ConstraintVectors[k]=Vector.CreateSparseUnitVector<double>(variableCount,k,ArrayMutability.Immutable);
						ConstraintNorms[k]=1;
					}
				PrepareLinearConstraints();
			}
			activeIndices=new List<int>(constraintCount+variableCount);
		}
		/// <summary>
		/// Fills the norms of the general rows, then replaces each general row's bounds [l, u] with
		/// [-u, -l] while leaving its vector unchanged; for example [2, 5] becomes [-5, -2]. Each
		/// call swaps the bounds again, so a second call restores them.
		/// </summary>
		internal void PrepareLinearConstraints(){
			for(int i = 0; i < constraintCount; i++){
				ConstraintNorms[variableCount+i]=ConstraintVectors[variableCount+i].Norm();
			}
			for(int i = 0; i < constraintCount; i++){
				double lower=lowerBounds[variableCount+i];
				lowerBounds[variableCount+i]=-upperBounds[variableCount+i];
				upperBounds[variableCount+i]=-lower;
			}
		}
		public int Count => ConstraintVectors.Length;
		/// <summary>
		/// Yields rows in state default(EP) or EP.V; the callers below also skip the default-state
		/// rows.
		/// </summary>
		public IEnumerable<int> GetCandidateIndices(){
			for(int i = 0; i < States.Length; i++){
				EP state = States[i];
				if(state!=default(EP)&&state!=EP.V)
					continue;
				yield return i;
			}
		}
		/// <summary>
		/// Ratio test that returns how far along direction the point can move before an inactive
		/// row is reached, starting from a full step of 1. For a lower bound 0 with a·x = 2 and a·d
		/// = -4, the residual is -2 and the candidate step is 0.5. Candidates within epsilon of the
		/// current step replace it, so among near ties the later row wins.
		/// </summary>
		public double GetStepLength(Vector<double> point,Vector<double> direction,out int blockingIndex,out bool atLowerBound){
			double step=1;
			blockingIndex=-1;
			atLowerBound=false;
			double epsilon = 1.4901161193847656E-08;
			foreach(int index in GetCandidateIndices()){
				if(States[index]==default(EP))
					continue;
				Vector<double> constraint = ConstraintVectors[index];
				double threshold = epsilon*(1+ConstraintNorms[index]);
				double slope = constraint.DotProduct(direction);
				double bound = lowerBounds[index];
				if(Elementary.IsFinite(bound)&&slope<-threshold){
					double residual = bound-constraint.DotProduct(point);
					// A residual below the threshold counts as already on the bound and gives a
					// zero step.
					double candidate = Math.Abs(residual)<threshold?0:residual/slope;
					if(candidate<=step+epsilon){
						blockingIndex=index;
						atLowerBound=true;
						step=candidate;
					}
				}
				bound=upperBounds[index];
				if(Elementary.IsFinite(bound)&&slope>threshold){
					double residual = bound-constraint.DotProduct(point);
					double candidate = Math.Abs(residual)<threshold?0:residual/slope;
					if(candidate<=step+epsilon){
						DenseVector<double> projected = constraint.ToDenseVector();
						double norm = ConstraintNorms[index];
						// Subtracts from the row, one active row at a time, its component along
						// that active row, leaving the norm of what remains.
						for(int k = 0; k < activeIndices.Count; k++){
							int active = activeIndices[k];
							projected.AddScaledInPlace(-projected.DotProduct(ConstraintVectors[active])/(ConstraintNorms[active]*ConstraintNorms[active])
								,ConstraintVectors[active]);
							norm=projected.Norm();
						}
						// The upper-bound row is rejected when its remaining part is tiny relative
						// to its own norm. With no active rows the norm is unchanged and the ratio
						// is 1.
						if(!(norm/ConstraintNorms[index]<epsilon)&&candidate<=step+epsilon){
							blockingIndex=index;
							atLowerBound=false;
							step=candidate;
						}
					}
				}
			}
			// The result is never negative; it can exceed 1 by at most epsilon.
			return Math.Max(step,0);
		}
		/// <summary>
		/// Returns the row with the most negative residual a·x - lower, or -1 when none is
		/// negative; for example a·x = 3 against a bound of 5 gives -2.
		/// </summary>
		public int GetMostViolated(Vector<double> point,out Vector<double> constraint,out double violation){
			int result=-1;
			violation=0;
			constraint=null;
			foreach(int index in GetCandidateIndices()){
				if(States[index]==default(EP))
					continue;
				Vector<double> vector = ConstraintVectors[index];
				double residual = vector.DotProduct(point)-lowerBounds[index];
				// For a row below EqualityCount that lies above its value, the stored row and
				// bound are negated in place. The change is permanent, so later calls see the
				// flipped row.
				if(index<EqualityCount&&residual>0){
					residual=-residual;
					lowerBounds[index]=-lowerBounds[index];
					vector=-vector;
					ConstraintVectors[index]=vector;
				}
				if(residual<violation){
					violation=residual;
					constraint=vector;
					result=index;
				}
			}
			return result;
		}
		/// <summary>
		/// Checks both bounds and reports the violation as a positive amount: EP.AB below the lower
		/// bound, EP.BB above the upper bound. It returns -1 with state EP.V when no row is
		/// violated.
		/// </summary>
		public int GetMostViolated(Vector<double> point,out Vector<double> constraint,out double violation,out EP state){
			int result=-1;
			violation=0;
			state=EP.V;
			constraint=null;
			foreach(int index in GetCandidateIndices()){
				if(States[index]==default(EP))
					continue;
				Vector<double> vector = ConstraintVectors[index];
				EP violatedState = EP.V;
				double value = vector.DotProduct(point);
				double lower = lowerBounds[index];
				double upper = upperBounds[index];
				double amount = 0;
				if(Elementary.IsFinite(lower)&&value<lower){
					amount=lower-value;
					violatedState=EP.AB;
				} else if(Elementary.IsFinite(upper)&&value>upper){
					amount=value-upper;
					violatedState=EP.BB;
				}
				if(amount>violation){
					violation=amount;
					constraint=vector;
					state=violatedState;
					result=index;
				}
			}
			return result;
		}
		public SparseCompressedColumnMatrix<double> GetActiveMatrix(){
			int nonzeroCount = 0;
			// The nonzero count covers every row in state EP.Z, EP.AB or EP.BB.
			for(int i = 0; i < States.Length; i++){
				switch(States[i]){
				case EP.Z:
				case EP.AB:
				case EP.BB:
					nonzeroCount+=ConstraintVectors[i].NonzeroCount;
					break;
				}
			}
			SparseCompressedColumnMatrix<double> matrix = Matrix.CreateSparse<double>(variableCount,activeIndices.Count
				,nonzeroCount);
			for(int i = 0; i < activeIndices.Count; i++){
				int index = activeIndices[i];
				matrix.EG(i,(GW<double>)ConstraintVectors[index]);
				// Negating EP.BB columns pairs with the negated upper bound in
				// GetActiveRightHandSide, so -a·x = -u expresses a·x = u.
				if(States[index]==EP.BB){
					matrix.GetColumn(i).MultiplyInPlace(-1);
				}
			}
			return matrix;
		}
		/// <summary>
		/// Activates rows that the point already meets, first the general rows and then the
		/// variable rows. A row is taken at its lower bound only when a·d &gt; 0. It is taken at
		/// its upper bound only when the lower test fails and a·d &lt; 0. Filling stops at
		/// constraintCount rows or at variableCount rows, whichever is hit first.
		/// </summary>
		public void InitializeActiveSet(Vector<double> point,Vector<double> direction){
			int limit = constraintCount;
			for(int i = 0; i < constraintCount; i++){
				if(activeIndices.Count>=limit)
					break;
				int index = variableCount+i;
				if(States[index]==EP.Z)
					continue;
				Vector<double> constraint = ConstraintVectors[index];
				double threshold = tolerance*(1+ConstraintNorms[index]);
				double value = constraint.DotProduct(point);
				if(Math.Abs(value-lowerBounds[index])<threshold&&constraint.DotProduct(direction)>0){
					States[index]=EP.AB;
					activeIndices.Add(index);
				}
				else if(Math.Abs(value-upperBounds[index])<threshold){
					if(constraint.DotProduct(direction)<0){
						States[index]=EP.BB;
						activeIndices.Add(index);
					}
				}
				if(activeIndices.Count==variableCount)
					return;
			}
			for(int i = 0; i < variableCount; i++){
				if(activeIndices.Count>=limit)
					break;
				if(States[i]==EP.Z)
					continue;
				// Variable bounds are compared with the plain tolerance, not a threshold scaled by
				// a norm.
				if(Math.Abs(point[i]-lowerBounds[i])<tolerance&&direction[i]>0){
					States[i]=EP.AB;
					activeIndices.Add(i);
				}
				else if(Math.Abs(point[i]-upperBounds[i])<tolerance){
					if(direction[i]<0){
						States[i]=EP.BB;
						activeIndices.Add(i);
					}
				}
				if(activeIndices.Count==variableCount)
					return;
			}
		}
		public bool IsActive(int index){
			switch(States[index]){
			case EP.Z:
			case EP.AB:
			case EP.BB:return true;
			default:return false;
			}
		}
		/// <summary>
		/// The right-hand side for each active entry is its lower bound for EP.Z and EP.AB, and its
		/// negated upper bound for EP.BB.
		/// </summary>
		public DenseVector<double> GetActiveRightHandSide(){
			DenseVector<double> values = Vector.Create<double>(activeIndices.Count);
			for(int i = 0; i < activeIndices.Count; i++){
				int index = activeIndices[i];
				switch(States[index]){
				case EP.Z:
				case EP.AB:
					values[i]=lowerBounds[index];
					continue;
				case EP.BB:break;
				default:continue;
				}
				values[i]=-upperBounds[index];
			}
			return values;
		}
		public int ActiveCount => activeIndices.Count;
		/// <summary>
		/// Takes a position in activeIndices, not a row index; the row goes back to EP.V.
		/// </summary>
		public void RemoveActive(int position){
			int index = activeIndices[position];
			States[index]=EP.V;
			activeIndices.RemoveAt(position);
		}
		/// <summary>
		/// Does nothing once variableCount rows are active. Otherwise it sets the state even for a
		/// row already in the list, and the Contains check keeps the list free of duplicates.
		/// </summary>
		public void AddActive(int index,bool atLowerBound){
			if(activeIndices.Count==variableCount)
				return;
			if(atLowerBound)
				States[index]=EP.AB;
			else States[index]=EP.BB;
			if(!activeIndices.Contains(index))
				activeIndices.Add(index);
		}
		/// <summary>
		/// Takes a position in activeIndices, like IsActiveAtUpperBound below.
		/// </summary>
		public bool IsActiveEquality(int position){
			return States[activeIndices[position]]==EP.Z;
		}
		public bool IsActiveAtUpperBound(int position){
			return States[activeIndices[position]]==EP.BB;
		}
	}
}
