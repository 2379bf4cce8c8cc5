/*
 * Builds and applies unitary matrices held as sequences of complex elementary reflectors, each
 * stored as a vector in a column or row of a with a scalar in tau. Blocked drivers (O, the BB with
 * workLength, DB) group reflectors into blocks handled by O overloads, and pass the leftover
 * reflectors to the unblocked routines (AB, the BB without workLength, Z). V with side, CB and V
 * with vect narrow a problem to a sub-block and delegate to these drivers. Routines taking
 * workLength treat -1 as a size query and report sizes in work[0]. Every routine checks its
 * arguments in an else-if chain, stores the negated code of the first failure in info, passes it
 * to ManagedLapack.EG and returns.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
  internal partial class HY
  {
    /// <summary>
    /// Applies the column-stored reflectors of a and tau to c, from side and with trans. orderQ is
    /// the dimension of c the reflectors act on (rows for Left, columns for Right), and workWidth
    /// is the other dimension, which sets the work length each block needs. When blocking is
    /// possible, each block goes to O with the triangular buffer and then to the side-aware O
    /// overload on the matching part of c. Otherwise the O overload without workLength does all the
    /// work.
    /// </summary>
    public static void O(MatrixOperationSide side, TransposeOperation trans, int rows, int columns, int reflectorCount, 
      Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, 
      Array1D<Complex<double>> work, int workLength, out int info)
    {
      info=0;
      var left=false;
      var workspaceQuery=false;
      var noTranspose=false;
      var index=0;
      var first=0;
      var last=0;
      var step=0;
      var currentBlock=0;
      var rowOffset=0;
      var unblockedInfo=0;
      var workspaceSize=0;
      var columnOffset=0;
      var workRows=0;
      var optimalWork=0;
      var subRows=0;
      var blockSize=0;
      var minBlockSize=0;
      var subColumns=0;
      var orderQ=0;
      var workWidth=0;
      // Per-block scratch; its 64 columns match the cap placed on blockSize below.
      Array2D<Complex<double>> triangular=new Array2D<Complex<double>>(65, 64);
      int lda=a.LeadingDimension;
      int ldc=c.LeadingDimension;
      info=0;
      left=(side==MatrixOperationSide.Left);
      noTranspose=(trans==TransposeOperation.None);
      // A workLength of -1 only asks for the optimal size, which is written to work[0] before
      // returning.
      workspaceQuery=(workLength==-1);
      if(left)
      {
        orderQ=rows;
        workWidth=columns;
      }
      else
      {
        orderQ=columns;
        workWidth=rows;
      }
      if(!left&&(side!=MatrixOperationSide.Right))
      {
        info=-1;
      }
      else if(!noTranspose&&(trans!=TransposeOperation.ConjugateTranspose))
      {
        info=-2;
      }
      else if(rows<0)
      {
        info=-3;
      }
      else if(columns<0)
      {
        info=-4;
      }
      else if((reflectorCount<0)||(reflectorCount>orderQ))
      {
        info=-5;
      }
      else if(lda<System.Math.Max(1, orderQ))
      {
        info=-7;
      }
      else if(ldc<System.Math.Max(1, rows))
      {
        info=-10;
      }
      else if((workLength<System.Math.Max(1, workWidth))&&!workspaceQuery)
      {
        info=-12;
      }
      if(info==0)
      {
        // Block size comes from Z with selector 1, keyed by the routine name and the side and
        // transpose letters from ManagedLapack.EG, and is capped at 64 so a block fits triangular.
        blockSize=System.Math.Min(64, Z(1, "ZUNMQR", ManagedLapack.EG(side).ToString()+ManagedLapack.EG(trans).ToString(), rows, columns, reflectorCount, -1));
        // One workWidth-long stretch of work per reflector in a block; workWidth 100 and blockSize
        // 32 give 3200.
        optimalWork=System.Math.Max(1, workWidth)*blockSize;
        work[0]=new Complex<double>(optimalWork);
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNMQR", -info);
        return;
      }
      if(workspaceQuery)
      {
        return;
      }
      // Nothing to apply; work[0] reports 1 instead of the optimal size.
      if((rows==0)||(columns==0)||(reflectorCount==0))
      {
        work[0]=new Complex<double>(1);
        return;
      }
      minBlockSize=2;
      workRows=workWidth;
      // Blocking is considered only when a block would hold more than one reflector but fewer than
      // all of them.
      if((blockSize>1)&&(blockSize<reflectorCount))
      {
        workspaceSize=workWidth*blockSize;
        if(workLength<workspaceSize)
        {
          // Work is too short, so the block shrinks to what fits (workLength 100 and workRows 30
          // give 3). The smallest useful block comes from Z with selector 2, and is at least 2.
          blockSize=workLength/workRows;
          minBlockSize=System.Math.Max(2, Z(2, "ZUNMQR", ManagedLapack.EG(side).ToString()+ManagedLapack.EG(trans).ToString(), rows, columns, reflectorCount, -1));
        }
      }
      else
      {
        workspaceSize=workWidth;
      }
      // A block shrunk below minBlockSize, or one block covering every reflector, sends the whole
      // job to the O overload without workLength.
      if((blockSize<minBlockSize)||(blockSize>=reflectorCount))
      {
        O(side, trans, rows, columns, reflectorCount, a, tau, c, work, out unblockedInfo);
      }
      else
      {
        // Blocks run in ascending order for Left with conjugate transpose or Right without
        // transpose, and in descending order otherwise.
        if((left&&!noTranspose)||(!left&noTranspose))
        {
          first=1;
          last=reflectorCount;
          step=blockSize;
        }
        else
        {
          // The descending start is the first reflector (1-based) of the last block:
          // reflectorCount 10 and blockSize 4 give ((9/4)*4)+1 = 9, so index runs 8, 4, 0.
          first=(((reflectorCount-1)/blockSize)*blockSize)+1;
          last=1;
          step= -blockSize;
        }
        if(left)
        {
          subColumns=columns;
          columnOffset=0;
        }
        else
        {
          subRows=rows;
          rowOffset=0;
        }
        index=first-1;
        // The loop test follows the sign of step; last-1 turns the 1-based bound into a 0-based
        // one.
        while((step>0) ? (index<=(last-1)) : (index>=(last-1)))
        {
          // The final block may be short: index 8 of 10 gives currentBlock 2.
          currentBlock=System.Math.Min(blockSize, reflectorCount-index);
          // triangular receives the block's reflectors from (index,index) and their tau slice, and
          // the next call reads that same buffer, so the two calls must stay in this order.
          O('F', 'C', orderQ-index, currentBlock, a.From(index, index), tau.From(index), triangular);
          // Reflectors from index on touch only rows (Left) or columns (Right) of c from index on,
          // so the view of c is narrowed to that part.
          if(left)
          {
            subRows=rows-index;
            rowOffset=index;
          }
          else
          {
            subColumns=columns-index;
            columnOffset=index;
          }
          O(side, trans, 'F', 'C', subRows, subColumns, currentBlock, a.From(index, index), triangular, c.From(rowOffset, columnOffset), work.AsArray2DFrom(0, workRows));
          index+=step;
        }
      }
      // Reports the optimal size even when blockSize was reduced for a short work array.
      work[0]=new Complex<double>(optimalWork);
    }
    /// <summary>
    /// Applies the high - low reflectors stored below the subdiagonal, between low and high, to the
    /// matching rows (Left) or columns (Right) of c, by calling the blocked O above on that part
    /// alone. low is checked as a 1-based index, so it is also the 0-based index of the first row
    /// or column of c that is affected.
    /// </summary>
    public static void V(MatrixOperationSide side, TransposeOperation trans, int rows, int columns, int low, 
      int high, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, 
      Array1D<Complex<double>> work, int workLength, out int info)
    {
      info=0;
      var left=false;
      var workspaceQuery=false;
      var rowStart=0;
      var columnStart=0;
      var unblockedInfo=0;
      var optimalWork=0;
      var subRows=0;
      var blockSize=0;
      var order=0;
      var subColumns=0;
      var orderQ=0;
      var workWidth=0;
      int lda=a.LeadingDimension;
      int ldc=c.LeadingDimension;
      info=0;
      order=high-low;
      left=(side==MatrixOperationSide.Left);
      workspaceQuery=(workLength==-1);
      if(left)
      {
        orderQ=rows;
        workWidth=columns;
      }
      else
      {
        orderQ=columns;
        workWidth=rows;
      }
      if(!left&&(side!=MatrixOperationSide.Right))
      {
        info=-1;
      }
      else if((trans!=TransposeOperation.None)&&(trans!=TransposeOperation.ConjugateTranspose))
      {
        info=-2;
      }
      else if(rows<0)
      {
        info=-3;
      }
      else if(columns<0)
      {
        info=-4;
      }
      else if((low<1)||(low>System.Math.Max(1, orderQ)))
      {
        info=-5;
      }
      else if((high<System.Math.Min(low, orderQ))||(high>orderQ))
      {
        info=-6;
      }
      else if(lda<System.Math.Max(1, orderQ))
      {
        info=-8;
      }
      else if(ldc<System.Math.Max(1, rows))
      {
        info=-11;
      }
      else if((workLength<System.Math.Max(1, workWidth))&&!workspaceQuery)
      {
        info=-13;
      }
      if(info==0)
      {
        // Block size is queried for the reduced problem, order rows by columns (Left) or rows by
        // order (Right), and is not capped here.
        if(left)
        {
          blockSize=Z(1, "ZUNMQR", ManagedLapack.EG(side).ToString()+ManagedLapack.EG(trans).ToString(), order, columns, order, -1);
        }
        else
        {
          blockSize=Z(1, "ZUNMQR", ManagedLapack.EG(side).ToString()+ManagedLapack.EG(trans).ToString(), rows, order, order, -1);
        }
        optimalWork=System.Math.Max(1, workWidth)*blockSize;
        work[0]=new Complex<double>(optimalWork);
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNMHR", -info);
        return;
      }
      if(workspaceQuery)
      {
        return;
      }
      // order 0 (low equal to high) means there are no reflectors to apply.
      if((rows==0)||(columns==0)||(order==0))
      {
        work[0]=new Complex<double>(1);
        return;
      }
      if(left)
      {
        subRows=order;
        subColumns=columns;
        rowStart=low;
        columnStart=0;
      }
      else
      {
        subRows=rows;
        subColumns=order;
        rowStart=0;
        columnStart=low;
      }
      // The reflectors start one column left of the diagonal at (low, low-1), with their scalars
      // from tau[low-1]. With low 2 and Left, the update covers rows 2 onward of c. The query case
      // has already returned, so O receives a real workLength.
      O(side, trans, subRows, subColumns, order, a.From(low, low-1), tau.From(low-1), c.From(rowStart, columnStart), work, workLength, out unblockedInfo);
      work[0]=new Complex<double>(optimalWork);
    }
    /// <summary>
    /// Overwrites the first columns of a, whose reflectors and tau define a unitary matrix, with
    /// the columns of that matrix. It needs columns ≤ rows and reflectorCount ≤ columns, and uses
    /// work only as scratch for O.
    /// </summary>
    public static void AB(int rows, int columns, int reflectorCount, Array2D<Complex<double>> a, 
      Array1D<Complex<double>> tau, Array1D<Complex<double>> work, out int info)
    {
      info=0;
      var i=0;
      var j=0;
      int lda=a.LeadingDimension;
      info=0;
      if(rows<0)
      {
        info=-1;
      }
      else if((columns<0)||(columns>rows))
      {
        info=-2;
      }
      else if((reflectorCount<0)||(reflectorCount>columns))
      {
        info=-3;
      }
      else if(lda<System.Math.Max(1, rows))
      {
        info=-5;
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNG2R", -info);
        return;
      }
      // With zero columns it returns without touching a or work.
      if(columns<=0)
      {
        return;
      }
      // Each column past the reflectors is handed with Zero to JX.O, and then its diagonal entry
      // is set to One.
      j=reflectorCount;
      for(;j<columns;j++)
      {
        Array1D<Complex<double>> column=a.Column(j);
        JX.O<Complex<double>>(rows,  Complex<double>.Zero, column);
        a[j, j]=Complex<double>.One;
      }
      // Runs from the last reflector to the first. Each step updates only the columns to the right
      // of i, which were finished earlier, and reads column i before that column is itself
      // overwritten.
      i=reflectorCount-1;
      for(;i>=0;i--)
      {
        Array1D<Complex<double>> column=a.Column(i);
        if(i+1<columns)
        {
          // The unit leading entry makes the slice from row i the full reflector vector. It is
          // overwritten at the end of the iteration, so no copy is kept.
          a[i, i]=Complex<double>.One;
          O(MatrixOperationSide.Left, rows-i, columns-i-1, a.ColumnFrom(i, i), 
            tau[i], a.From(i, i+1), work);
        }
        if(i+1<rows)
        {
          // Scales the entries below the diagonal of column i by -tau[i].
          LinearAlgebraOperations.MultiplyInPlace<Complex<double>>(rows-i-1, -tau[i], a.ColumnFrom(i+1, i));
        }
        // The diagonal becomes 1 - tau[i]; a tau[i] of 0 gives a diagonal of 1, with the entries
        // below multiplied by 0.
        a[i, i]=ComplexDoubleOperations.Subtract(Complex<double>.One, tau[i]);
        // Rows 0..i-1 of column i (count i) are handed with Zero to JX.O.
        JX.O<Complex<double>>(i,  Complex<double>.Zero, column);
      }
    }
    /// <summary>
    /// Blocked form of AB. The reflectors past blockedCount go to AB in one call first. Leading
    /// blocks then run from lastBlockStart down to 0: each is passed to two O calls that update the
    /// columns to its right, then to AB on its own columns. Unlike O above, the block size is
    /// queried before validation and is not capped.
    /// </summary>
    public static void BB(int rows, int columns, int reflectorCount, Array2D<Complex<double>> a, 
      Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int workLength, out int info)
    {
      info=0;
      var workspaceQuery=false;
      var i=0;
      var currentBlock=0;
      var unblockedInfo=0;
      var workspaceSize=0;
      var j=0;
      var lastBlockStart=0;
      var blockedCount=0;
      var workRows=0;
      var optimalWork=0;
      var blockSize=0;
      var minBlockSize=0;
      var crossover=0;
      int lda=a.LeadingDimension;
      info=0;
      blockSize=Z(1, "ZUNGQR", " ", rows, columns, reflectorCount, -1);
      optimalWork=System.Math.Max(1, columns)*blockSize;
      work[0]=new Complex<double>(optimalWork);
      workspaceQuery=(workLength==-1);
      if(rows<0)
      {
        info=-1;
      }
      else if((columns<0)||(columns>rows))
      {
        info=-2;
      }
      else if((reflectorCount<0)||(reflectorCount>columns))
      {
        info=-3;
      }
      else if(lda<System.Math.Max(1, rows))
      {
        info=-5;
      }
      else if((workLength<System.Math.Max(1, columns))&&!workspaceQuery)
      {
        info=-8;
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNGQR", -info);
        return;
      }
      if(workspaceQuery)
      {
        return;
      }
      // With no columns there is nothing to build, and work[0] reports 1.
      if(columns<=0)
      {
        work[0]=new Complex<double>(1);
        return;
      }
      minBlockSize=2;
      crossover=0;
      workspaceSize=columns;
      // The crossover from Z with selector 3 (at least 0) sets how many trailing reflectors stay
      // unblocked; blocking proceeds only if it is below reflectorCount.
      if((blockSize>1)&&(blockSize<reflectorCount))
      {
        crossover=System.Math.Max(0, Z(3, "ZUNGQR", " ", rows, columns, reflectorCount, -1));
        if(crossover<reflectorCount)
        {
          workRows=columns;
          workspaceSize=workRows*blockSize;
          if(workLength<workspaceSize)
          {
            // Work is too short, so the block shrinks to workLength / columns, with a minimum from
            // Z with selector 2 of at least 2.
            blockSize=workLength/workRows;
            minBlockSize=System.Math.Max(2, Z(2, "ZUNGQR", " ", rows, columns, reflectorCount, -1));
          }
        }
      }
      if((blockSize>=minBlockSize)&&(blockSize<reflectorCount)&&(crossover<reflectorCount))
      {
        // Take reflectorCount 10, crossover 3 and blockSize 4: (6/4)*4 gives 4, and blockedCount
        // is min(10, 8) = 8. AB then handles the last 2 reflectors from (8,8), and blocks start at
        // 4 and 0. With crossover 0 the results would be 8 and 10.
        lastBlockStart=((reflectorCount-crossover-1)/blockSize)*blockSize;
        blockedCount=System.Math.Min(reflectorCount, lastBlockStart+blockSize);
        j=blockedCount;
        // Rows 0..blockedCount-1 of the columns outside the blocks are handed with Zero to JX.O,
        // because AB only works on the submatrix from (blockedCount, blockedCount).
        for(;j<columns;j++)
        {
          Array1D<Complex<double>> column=a.Column(j);
          JX.O<Complex<double>>(blockedCount, Complex<double>.Zero, column);
        }
      }
      else
      {
        blockedCount=0;
      }
      // The trailing part is done first, because each block update reads the columns to its right,
      // and those must already hold their final content.
      if(blockedCount<columns)
      {
        AB(rows-blockedCount, columns-blockedCount, reflectorCount-blockedCount, a.From(blockedCount, blockedCount), tau.From(blockedCount), work, out unblockedInfo);
      }
      if(blockedCount>0)
      {
        i=lastBlockStart;
        // blockSize is positive, so the test reduces to i >= 0. Because lastBlockStart is a
        // multiple of blockSize, i steps down to exactly 0.
        while((-blockSize>0)?(i<=0):(i>=0))
        {
          currentBlock=System.Math.Min(blockSize, reflectorCount-i);
          // No update is needed when no columns lie to the right of the block.
          if((i+currentBlock)<columns)
          {
            // The view of work at offset 0, with leading dimension workRows, goes to both calls,
            // while the second call also gets a separate view from offset currentBlock. The two
            // calls must stay in this order.
            O('F', 'C', rows-i, currentBlock, a.From(i, i), tau.From(i), work.AsArray2DFrom(0, workRows));
            O
            (
              MatrixOperationSide.Left, 
              TransposeOperation.None, 
              'F', 
              'C', 
              rows-i, 
              columns-i-currentBlock, 
              currentBlock, 
              a.From(i, i), 
              work.AsArray2DFrom(0, workRows), 
              a.From(i, i+currentBlock), 
              work.AsArray2DFrom(currentBlock, workRows)
            );
          }
          // AB then builds the block's own rows-i by currentBlock part, after its reflectors have
          // been used in the update.
          AB(rows-i, currentBlock, currentBlock, a.From(i, i), tau.From(i), work, out unblockedInfo);
          // Rows 0..i-1 of the block's columns (count i) are handed with Zero to JX.O, since AB
          // only covered rows from i on.
          j=i;
          for(;j<i+currentBlock;j++)
          {
            Array1D<Complex<double>> column=a.Column(j);
            JX.O<Complex<double>>(i,  Complex<double>.Zero, column);
          }
          i=i-blockSize;
        }
      }
      // Reports workspaceSize: columns, or columns times the block size chosen before any
      // shrinking.
      work[0]=new Complex<double>(workspaceSize);
    }
    /// <summary>
    /// Builds the order-by-order unitary matrix in a from the high - low reflectors stored below
    /// the subdiagonal. It moves each reflector one column to the right and sets the columns
    /// outside low..high-1 to unit columns. The square block at (low, low) then goes to the blocked
    /// BB.
    /// </summary>
    public static void CB(int order, int low, int high, Array2D<Complex<double>> a, 
      Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int workLength, out int info)
    {
      info=0;
      var workspaceQuery=false;
      var unblockedInfo=0;
      var j=0;
      var optimalWork=0;
      var blockSize=0;
      var reflectorOrder=0;
      int lda=a.LeadingDimension;
      info=0;
      reflectorOrder=high-low;
      workspaceQuery=(workLength==-1);
      if(order<0)
      {
        info=-1;
      }
      else if((low<1)||(low>System.Math.Max(1, order)))
      {
        info=-2;
      }
      else if((high<System.Math.Min(low, order))||(high>order))
      {
        info=-3;
      }
      else if(lda<System.Math.Max(1, order))
      {
        info=-5;
      }
      else if((workLength<System.Math.Max(1, reflectorOrder))&&!workspaceQuery)
      {
        info=-8;
      }
      if(info==0)
      {
        // Block size is queried for the reflectorOrder-square block that BB later works on.
        blockSize=Z(1, "ZUNGQR", " ", reflectorOrder, reflectorOrder, reflectorOrder, -1);
        optimalWork=System.Math.Max(1, reflectorOrder)*blockSize;
        work[0]=new Complex<double>(optimalWork);
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNGHR", -info);
        return;
      }
      if(workspaceQuery)
      {
        return;
      }
      if(order==0)
      {
        work[0]=new Complex<double>(1);
        return;
      }
      // Descends so that column j-1 is read before a later iteration overwrites it. Column j gets
      // rows 0..j-1 handed with Zero, rows j+1..high-1 passed together with the same rows of
      // column j-1, and rows high..order-1 handed with Zero.
      j=high-1;
      for(;j>=low;j--)
      {
        Array1D<Complex<double>> column=a.Column(j);
        JX.O<Complex<double>>(j,  Complex<double>.Zero, column);
        JX.O<Complex<double>>(high-j-1,  a.ColumnFrom(j+1, j-1), column.From(j+1));
        JX.O<Complex<double>>(order-high,  Complex<double>.Zero, column.From(high));
      }
      // Columns before low and from high on are handed with Zero and then get One on the diagonal.
      j=0;
      for(;j<low;j++)
      {
        Array1D<Complex<double>> column=a.Column(j);
        JX.O<Complex<double>>(order,  Complex<double>.Zero, column);
        a[j, j]=Complex<double>.One;
      }
      j=high;
      for(;j<order;j++)
      {
        Array1D<Complex<double>> column=a.Column(j);
        JX.O<Complex<double>>(order,  Complex<double>.Zero, column);
        a[j, j]=Complex<double>.One;
      }
      if(reflectorOrder>0)
      {
        // tau.From(low-1) lines each reflector, now one column to the right, up with its scalar;
        // order 5, low 1 and high 5 give a 4-by-4 block from (1,1).
        BB(reflectorOrder, reflectorOrder, reflectorOrder, a.From(low, low), tau.From(low-1), work, workLength, out unblockedInfo);
      }
      work[0]=new Complex<double>(optimalWork);
    }
    /// <summary>
    /// Row-wise counterpart of AB. It overwrites the first rows of a, which hold row-stored
    /// reflectors with tau, with the rows of their unitary matrix, working from the last reflector
    /// to the first. It needs columns ≥ rows and reflectorCount ≤ rows.
    /// </summary>
    public static void BB(int rows, int columns, int reflectorCount, Array2D<Complex<double>> a, 
      Array1D<Complex<double>> tau, Array1D<Complex<double>> work, out int info)
    {
      info=0;
      var i=0;
      var j=0;
      int lda=a.LeadingDimension;
      info=0;
      if(rows<0)
      {
        info=-1;
      }
      else if(columns<rows)
      {
        info=-2;
      }
      else if((reflectorCount<0)||(reflectorCount>rows))
      {
        info=-3;
      }
      else if(lda<System.Math.Max(1, rows))
      {
        info=-5;
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNGL2", -info);
        return;
      }
      if(rows<=0)
      {
        return;
      }
      // In every column, rows reflectorCount..rows-1 are handed with Zero to JX.O. Where such a
      // row meets the diagonal (reflectorCount ≤ j < rows), the entry is set to One.
      if(reflectorCount<rows)
      {
        j=0;
        for(;j<columns;j++)
        {
          Array1D<Complex<double>> column=a.Column(j);
          JX.O<Complex<double>>(rows-reflectorCount,  Complex<double>.Zero, column.From(reflectorCount));
          if(((j+1)>reflectorCount)&&(j<rows))
          {
            a[j, j]=Complex<double>.One;
          }
        }
      }
      i=reflectorCount-1;
      for(;i>=0;i--)
      {
        ArraySlice<Complex<double>> row=a.Row(i);
        if(i+1<columns)
        {
          // egy runs on the row tail before the update and again after the scaling, so the update
          // and the scaling see it in the state between the two calls.
          egy(columns-i-1, a.RowFrom(i, i+1));
          if(i+1<rows)
          {
            // The unit leading entry lets the row slice from column i serve as the reflector; it
            // is overwritten below.
            a[i, i]=Complex<double>.One;
            // Uses the conjugate of tau[i]; the rows below i, from column i, are passed as the
            // block to update from the right.
            O(MatrixOperationSide.Right, rows-i-1, columns-i, a.RowFrom(i, i), Complex<double>.Conjugate(tau[i]), 
              a.From(i+1, i), work);
          }
          LinearAlgebraOperations.MultiplyInPlace<Complex<double>>(columns-i-1, -tau[i], a.RowFrom(i, i+1));
          egy(columns-i-1, a.RowFrom(i, i+1));
        }
        // The diagonal becomes 1 - conj(tau[i]).
        a[i, i]=ComplexDoubleOperations.Subtract(Complex<double>.One, Complex<double>.Conjugate(tau[i]));
        // Columns 0..i-1 of row i (count i) are handed with Zero to JX.O.
        JX.O<Complex<double>>(i, Complex<double>.Zero, row);
      }
    }
    /// <summary>
    /// Blocked counterpart of the row-wise BB, mirroring the column-wise BB with rows and columns
    /// swapped. The reflectors past blockedCount go to BB once. Blocks from lastBlockStart down to
    /// 0 then feed two O calls that update the rows below them, and after that BB on the block
    /// itself.
    /// </summary>
    public static void DB(int rows, int columns, int reflectorCount, Array2D<Complex<double>> a, 
      Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int workLength, out int info)
    {
      info=0;
      var workspaceQuery=false;
      var i=0;
      var currentBlock=0;
      var unblockedInfo=0;
      var workspaceSize=0;
      var j=0;
      var lastBlockStart=0;
      var blockedCount=0;
      var workRows=0;
      var optimalWork=0;
      var blockSize=0;
      var minBlockSize=0;
      var crossover=0;
      int lda=a.LeadingDimension;
      info=0;
      blockSize=Z(1, "ZUNGLQ", " ", rows, columns, reflectorCount, -1);
      optimalWork=System.Math.Max(1, rows)*blockSize;
      work[0]=new Complex<double>(optimalWork);
      workspaceQuery=(workLength==-1);
      if(rows<0)
      {
        info=-1;
      }
      else if(columns<rows)
      {
        info=-2;
      }
      else if((reflectorCount<0)||(reflectorCount>rows))
      {
        info=-3;
      }
      else if(lda<System.Math.Max(1, rows))
      {
        info=-5;
      }
      else if((workLength<System.Math.Max(1, rows))&&!workspaceQuery)
      {
        info=-8;
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNGLQ", -info);
        return;
      }
      if(workspaceQuery)
      {
        return;
      }
      if(rows<=0)
      {
        work[0]=new Complex<double>(1);
        return;
      }
      minBlockSize=2;
      crossover=0;
      workspaceSize=rows;
      if((blockSize>1)&&(blockSize<reflectorCount))
      {
        crossover=System.Math.Max(0, Z(3, "ZUNGLQ", " ", rows, columns, reflectorCount, -1));
        if(crossover<reflectorCount)
        {
          workRows=rows;
          workspaceSize=workRows*blockSize;
          if(workLength<workspaceSize)
          {
            blockSize=workLength/workRows;
            minBlockSize=System.Math.Max(2, Z(2, "ZUNGLQ", " ", rows, columns, reflectorCount, -1));
          }
        }
      }
      if((blockSize>=minBlockSize)&&(blockSize<reflectorCount)&&(crossover<reflectorCount))
      {
        lastBlockStart=((reflectorCount-crossover-1)/blockSize)*blockSize;
        blockedCount=System.Math.Min(reflectorCount, lastBlockStart+blockSize);
        // Rows blockedCount.. of the first blockedCount columns are handed with Zero to JX.O,
        // because the BB call covers only the submatrix from (blockedCount, blockedCount).
        j=0;
        for(;j<blockedCount;j++)
        {
          Array1D<Complex<double>> column=a.Column(j);
          JX.O<Complex<double>>(rows-blockedCount,  Complex<double>.Zero, column.From(blockedCount));
        }
      }
      else
      {
        blockedCount=0;
      }
      if(blockedCount<rows)
      {
        BB(rows-blockedCount, columns-blockedCount, reflectorCount-blockedCount, a.From(blockedCount, blockedCount), tau.From(blockedCount), work, out unblockedInfo);
      }
      if(blockedCount>0)
      {
        i=lastBlockStart;
        // blockSize is positive, so i runs from lastBlockStart down to 0 in steps of blockSize.
        while((-blockSize>0)?(i<=0):(i>=0))
        {
          currentBlock=System.Math.Min(blockSize, reflectorCount-i);
          if((i+currentBlock)<rows)
          {
            // Uses 'R' where the column-wise version uses 'C'. What this call builds from the
            // block's rows is read by the following right-side, conjugate-transpose update of rows
            // i+currentBlock and below.
            O('F', 'R', columns-i, currentBlock, a.From(i, i), tau.From(i), work.AsArray2DFrom(0, workRows));
            O
            (
              MatrixOperationSide.Right, 
              TransposeOperation.ConjugateTranspose, 
              'F', 
              'R', 
              rows-i-currentBlock, 
              columns-i, 
              currentBlock, 
              a.From(i, i), 
              work.AsArray2DFrom(0, workRows), 
              a.From(i+currentBlock, i), 
              work.AsArray2DFrom(currentBlock, workRows)
            );
          }
          // BB builds the block's currentBlock rows over columns i onward.
          BB(currentBlock, columns-i, currentBlock, a.From(i, i), tau.From(i), work, out unblockedInfo);
          // The count i+currentBlock-i equals currentBlock, so rows i..i+currentBlock-1 of columns
          // 0..i-1 are handed with Zero.
          j=0;
          for(;j<i;j++)
          {
            Array1D<Complex<double>> column=a.Column(j);
            JX.O<Complex<double>>(i+currentBlock-i,  Complex<double>.Zero, column.From(i));
          }
          i=i-blockSize;
        }
      }
      // Reports workspaceSize: rows, or rows times the block size chosen before any shrinking.
      work[0]=new Complex<double>(workspaceSize);
    }
    /// <summary>
    /// Builds the matrix chosen by vect ('Q' from column reflectors, 'P' from row reflectors) in a.
    /// When the reflectors cover the order, the column-wise BB or DB is called directly. Otherwise
    /// the reflectors are shifted one place and the trailing square block from (1,1) is built.
    /// </summary>
    public static void V(char vect, int rows, int columns, int reflectorCount, Array2D<Complex<double>> a, 
      Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int workLength, out int info)
    {
      info=0;
      var workspaceQuery=false;
      var wantQ=false;
      var i=0;
      var unblockedInfo=0;
      var j=0;
      var optimalWork=0;
      var minDimension=0;
      int lda=a.LeadingDimension;
      info=0;
      wantQ=(vect=='Q');
      minDimension=System.Math.Min(rows, columns);
      workspaceQuery=(workLength==-1);
      if(!wantQ&&(vect!='P'))
      {
        info=-1;
      }
      else if(rows<0)
      {
        info=-2;
      }
      else if((columns<0)||(wantQ&&((columns>rows)||(columns<System.Math.Min(rows, reflectorCount))))||(!wantQ&&((rows>columns)||(rows<System.Math.Min(columns, reflectorCount)))))
      {
        info=-3;
      }
      else if(reflectorCount<0)
      {
        info=-4;
      }
      else if(lda<System.Math.Max(1, rows))
      {
        info=-6;
      }
      else if((workLength<System.Math.Max(1, minDimension))&&!workspaceQuery)
      {
        info=-9;
      }
      // Sizing calls the routine that will run, in query mode, and reads its result from work[0];
      // the result is then raised to at least minDimension.
      if(info==0)
      {
        work[0]=new Complex<double>(1);
        if(wantQ)
        {
          if(rows>=reflectorCount)
          {
            BB(rows, columns, reflectorCount, a, tau, work, -1, out unblockedInfo);
          }
          else if(rows>1)
          {
            BB(rows-1, rows-1, rows-1, a.From(1, 1), tau, work, -1, out unblockedInfo);
          }
        }
        else if(reflectorCount<columns)
        {
          DB(rows, columns, reflectorCount, a, tau, work, -1, out unblockedInfo);
        }
        else if(columns>1)
        {
          DB(columns-1, columns-1, columns-1, a.From(1, 1), tau, work, -1, out unblockedInfo);
        }
        optimalWork=(int)work[0].Re;
        optimalWork=System.Math.Max(optimalWork, minDimension);
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNGBR", -info);
        return;
      }
      if(workspaceQuery)
      {
        work[0]=new Complex<double>(optimalWork);
        return;
      }
      if((rows==0)||(columns==0))
      {
        work[0]=new Complex<double>(1);
        return;
      }
      if(wantQ)
      {
        if(rows>=reflectorCount)
        {
          BB(rows, columns, reflectorCount, a, tau, work, workLength, out unblockedInfo);
        }
        else
        {
          // Reflectors are moved one column to the right, starting from the last so that column
          // j-1 is read before it is replaced. Row 0 of each moved column is set to Zero.
          j=rows-1;
          for(;j>=1;j--)
          {
            Array1D<Complex<double>> column=a.Column(j);
            a[0, j]= Complex<double>.Zero;
            JX.O<Complex<double>>(rows-j-1, a.ColumnFrom(j+1, j-1), 
              column.From(j+1));
          }
          // Column 0 becomes the first unit column: One at the top, with rows 1.. handed with
          // Zero.
          a[0, 0]= Complex<double>.One;
          JX.O<Complex<double>>(rows-1,  Complex<double>.Zero, a.ColumnFrom(1, 0));
          if(rows>1)
          {
            // The rows-1 square block from (1,1) uses tau from index 0.
            BB(rows-1, rows-1, rows-1, a.From(1, 1), tau, work, workLength, out unblockedInfo);
          }
        }
      }
      else if(reflectorCount<columns)
      {
        DB(rows, columns, reflectorCount, a, tau, work, workLength, out unblockedInfo);
      }
      else
      {
        // Row 0 becomes the first unit row: One at (0,0), with column 0 rows 1.. handed with Zero.
        a[0, 0]= Complex<double>.One;
        JX.O<Complex<double>>(columns-1,  Complex<double>.Zero, a.ColumnFrom(1, 0));
        j=1;
        for(;j<columns;j++)
        {
          Array1D<Complex<double>> column=a.Column(j);
          i=j-1;
          // Each column's entries move down one row, bottom first so that none is overwritten
          // before it is read. For j 3 this gives column[2]=column[1] and column[1]=column[0], and
          // then row 0 is set to Zero.
          for(;i>=1;i--)
          {
            column[i]=column[i-1];
          }
          a[0, j]= Complex<double>.Zero;
        }
        if(columns>1)
        {
          DB(columns-1, columns-1, columns-1, a.From(1, 1), tau, work, workLength, out unblockedInfo);
        }
      }
      // Reports the optimal size found during validation.
      work[0]=new Complex<double>(optimalWork);
    }
    /// <summary>
    /// Applies row-stored reflectors, held in row i of a from the diagonal with scalars in tau, to
    /// c from side, one reflector per step through the O overload that takes a single vector.
    /// a[i,i] is set to One for each call and then restored, and the row tail goes to egy before
    /// and after the call.
    /// </summary>
    public static void Z(MatrixOperationSide side, TransposeOperation trans, int rows, int columns, 
      int reflectorCount, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, 
      Array1D<Complex<double>> work, out int info)
    {
      info=0;
      var left=false;
      var noTranspose=false;
      var i=0;
      var first=0;
      var last=0;
      var step=0;
      var rowOffset=0;
      var columnOffset=0;
      var subRows=0;
      var subColumns=0;
      var orderQ=0;
      Complex<double> diagonal=Complex<double>.Zero;
      Complex<double> currentTau=Complex<double>.Zero;
      int lda=a.LeadingDimension;
      int ldc=c.LeadingDimension;
      info=0;
      left=(side==MatrixOperationSide.Left);
      noTranspose=(trans==TransposeOperation.None);
      if(left)
      {
        orderQ=rows;
      }
      else
      {
        orderQ=columns;
      }
      if(!left&&(side!=MatrixOperationSide.Right))
      {
        info=-1;
      }
      else if(!noTranspose&&(trans!=TransposeOperation.ConjugateTranspose))
      {
        info=-2;
      }
      else if(rows<0)
      {
        info=-3;
      }
      else if(columns<0)
      {
        info=-4;
      }
      else if((reflectorCount<0)||(reflectorCount>orderQ))
      {
        info=-5;
      }
      else if(lda<System.Math.Max(1, reflectorCount))
      {
        info=-7;
      }
      else if(ldc<System.Math.Max(1, rows))
      {
        info=-10;
      }
      if(info!=0)
      {
        ManagedLapack.EG("ZUNML2", -info);
        return;
      }
      // Empty input returns with info 0 and leaves work untouched.
      if((rows==0)||(columns==0)||(reflectorCount==0))
      {
        return;
      }
      // Ascending for Left without transpose or Right with conjugate transpose, which is the
      // opposite pairing to the column-reflector order in O.
      if((left&&noTranspose)||(!left&&!noTranspose))
      {
        first=1;
        last=reflectorCount;
        step=1;
      }
      else
      {
        first=reflectorCount;
        last=1;
        step=-1;
      }
      if(left)
      {
        subColumns=columns;
        columnOffset=0;
      }
      else
      {
        subRows=rows;
        rowOffset=0;
      }
      i=first-1;
      while((step>0)?(i<=(last-1)):(i>=(last-1)))
      {
        if(left)
        {
          // Reflector i acts on rows i.. (Left) or columns i.. (Right) of c.
          subRows=rows-i;
          rowOffset=i;
        }
        else
        {
          subColumns=columns-i;
          columnOffset=i;
        }
        // Without transpose the conjugate of tau[i] is used; with conjugate transpose, tau[i]
        // itself.
        if(noTranspose)
        {
          currentTau=Complex<double>.Conjugate(tau[i]);
        }
        else
        {
          currentTau=tau[i];
        }
        if((i+1)<orderQ)
        {
          egy(orderQ-i-1, a.RowFrom(i, i+1));
        }
        // The diagonal is part of the caller's a, so it is saved, replaced by the unit leading
        // entry for the call, and put back afterwards.
        diagonal=a[i, i];
        a[i, i]=Complex<double>.One;
        O(side, subRows, subColumns, a.RowFrom(i, i), currentTau, c.From(rowOffset, columnOffset), work);
        a[i, i]=diagonal;
        if((i+1)<orderQ)
        {
          egy(orderQ-i-1, a.RowFrom(i, i+1));
        }
        i+=step;
      }
    }
  }
}
