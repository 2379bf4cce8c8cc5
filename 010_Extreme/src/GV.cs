using System;

namespace Extreme
{
    /// <summary>
    /// Implements routines for generating COLAMD and SYMAMD column orderings for sparse matrices.
    /// </summary>
    class GV
    {
        const bool DEBUG = false;
        const bool PRINTF_ON = true;

        private const int COLAMD_KNOBS = 20;
        private const int COLAMD_STATS = 20;

        /// <summary>
        /// Indices into both the knobs and stats arrays. DENSE_ROW and DENSE_COL are density
        /// thresholds in knobs and counts of ignored rows and columns in stats.
        /// </summary>
        const int DENSE_ROW = 0;
        const int DENSE_COL = 1;
        const int DEFRAG_COUNT = 2;
        const int STATUS = 3;
        const int INFO1 = 4;
        const int INFO2 = 5;
        const int INFO3 = 6;

        /// <summary>
        /// Non-negative statuses mean an ordering was produced and negative ones are errors, as
        /// print_report assumes.
        /// </summary>
        private const int COLAMD_OK = 0;
        private const int COLAMD_OK_BUT_JUMBLED = 1;

        private const int COLAMD_ERROR_A_not_present = -1;
        private const int COLAMD_ERROR_p_not_present = -2;
        private const int COLAMD_ERROR_nrow_negative = -3;
        private const int COLAMD_ERROR_ncol_negative = -4;
        private const int COLAMD_ERROR_nnz_negative = -5;
        private const int COLAMD_ERROR_p0_nonzero = -6;
        private const int COLAMD_ERROR_A_too_small = -7;
        private const int COLAMD_ERROR_col_length_negative = -8;
        private const int COLAMD_ERROR_row_index_out_of_bounds = -9;
        private const int COLAMD_ERROR_out_of_memory = -10;
        private const int COLAMD_ERROR_internal_error = -999;
        /// <summary>
        /// Per-column and per-row fields. colamd assigns several of them the same array, because
        /// for one column or row their uses never overlap in time.
        /// </summary>
        int[] Col_start;
        int[] Col_length;
        int[] Col_thickness;
        int[] Col_parent;
        int[] Col_score;
        int[] Col_order;
        int[] Col_headhash;
        int[] Col_hash;
        int[] Col_prev;
        int[] Col_degree_next;
        int[] Col_hash_next;
        int[] Row_start;
        int[] Row_length;
        int[] Row_degree;
        int[] Row_p;
        int[] Row_mark;
        int[] Row_first_column;
        /// <summary>
        /// Column liveness is the sign of Col_start and row liveness the sign of Row_mark. A live
        /// column's start and a live row's mark are never negative.
        /// </summary>
        const int ALIVE = 0;
        const int EMPTY = (-1);
        const int DEAD_COL = (-1);
        const int DEAD_ROW = (-1);
        /// <summary>
        /// JUST_DEAD marks a column absorbed into a supercolumn, kept apart from DEAD_COL, which
        /// marks an ordered principal column.
        /// </summary>
        const int JUST_DEAD = (-2);

        /// <summary>
        /// Maps i to -(i + 1), so 0 becomes -1 and 5 becomes -6. Applying it twice gives i back,
        /// which garbage_collection uses to tag and recover row starts.
        /// </summary>
        int hide(int i) { return -(i + 1); }
        bool is_row_dead(int r) { return is_row_marked_dead(Row_mark[r]); }
        bool is_row_marked_dead(int mark) { return mark < 0; }
        bool is_row_alive(int r) { return (Row_mark[r] >= 0); }
        bool is_col_dead(int c2) { return Col_start[c2] < 0; }
        bool is_col_alive(int c2) { return Col_start[c2] >= 0; }
        bool is_col_dead_principal(int c2) { return Col_start[c2] == DEAD_COL; }
        void kill_row(int r) { Row_mark[r] = DEAD_ROW; }
        void kill_col(int c2) { Col_start[c2] = DEAD_COL; }
        void remove_col(int c2) { Col_start[c2] = JUST_DEAD; }

        static void PRINTF(string format, params object[] args) { Console.WriteLine(format, args); }

        static int INDEX(int i)
        {
            return i;
        }

        static void DEBUG0(params object[] a) { }

        static void DEBUG1(params object[] a) { }

        static void DEBUG2(params object[] a) { }

        static void DEBUG3(params object[] a) { }

        static void DEBUG4(params object[] a) { }

        /// <summary>
        /// The conditions passed to ASSERT and the DEBUG helpers are evaluated but never checked or
        /// printed.
        /// </summary>
        static void ASSERT(object condition) { }

        /// <summary>
        /// sets the default parameters
        /// </summary>
        /// <param name="knobs">knobs</param>
        void symamd_set_defaults(double[] knobs)
        {
            // knobs must hold at least COLAMD_KNOBS entries; every slot is zeroed before the two
            // density thresholds are set.
            if (knobs == null)
                return;

            for (int i = 0; i < COLAMD_KNOBS; i++)
            {
                knobs[i] = 0;
            }

            knobs[0] = 0.50;    /* ignore rows with 50% (or greater) density */
            knobs[1] = 0.50;    /* ignore columns with 50% (or greater) density */
        }

        /// <summary>
        /// Computes an ordering permutation for the symmetric square matrix A + A'.
        /// </summary>
        /// <param name="n">The order of the matrix. It must be zero or greater.</param>
        /// <param name="A">An array of row indices that define the sparsity pattern of the matrix.
        /// The row indices for column c are located in A[p[c]]...A[p[c+1]-1].</param>
        /// <param name="p">An array of size n+1 of pointers to the representation of the columns.</param>
        /// <param name="perm">An array of size n+1 in which the permutation of the columns is written.</param>
        /// <param name="knobs">A parameter array of size COLAMD_KNOBS, or null to use the default values.</param>
        /// <param name="stats">An array that is used to return statistics about the computation.</param>
        /// <returns>True if the ordering was computed, false otherwise.</returns>
        public bool symamd(int n, int[] A, int[] p, int[] perm, double[] knobs, int[] stats)
        {
            // stats is checked first because every later status is reported through it. It must
            // hold at least COLAMD_STATS entries.
            if (stats == null)
            {
                DEBUG0("symamd: stats not present\n");
                return false;
            }

            int[] count;
            int[] mark;
            int[] M;
            int Mlen;
            int n_row;

            for (int i = 0; i < COLAMD_STATS; i++)
            {
                stats[i] = 0;
            }
            // INFO1 and INFO2 stay -1 unless a jumbled entry or an error records its column and
            // row.
            stats[STATUS] = COLAMD_OK;   /* no errors yet */
            stats[INFO1] = -1;
            stats[INFO2] = -1;

            if (A == null)
            {
                throw new ArgumentNullException("A");
            }

            if (p == null)
            {
                throw new ArgumentNullException("p");
            }

            if (n < 0)
            {
                throw new ArgumentOutOfRangeException("n");
            }

            // Column c's row indices are A[p[c]] through A[p[c+1]-1], so p must hold n+1 entries
            // and start at zero.
            if (p[0] != 0)
            {
                stats[STATUS] = COLAMD_ERROR_p0_nonzero;
                stats[INFO1] = p[0];
                DEBUG0("symamd: p[0] not zero %d\n", p[0]);
                return false;
            }

            /* If the knobs parameter is null, then use the default values. */
            if (knobs == null)
            {
                double[] default_knobs = new double[COLAMD_KNOBS];
                symamd_set_defaults(default_knobs);
                knobs = default_knobs;
            }

            /* allocate count and mark */
            count = new int[n + 1];
            mark = new int[n + 1];

            stats[INFO3] = 0;   /* number of duplicate or unsorted row indices */

            for (int i = 0; i < n; i++)
            {
                mark[i] = EMPTY;
            }

            // Counts, for each index, the distinct entries with row < col. Each such entry becomes
            // one row of M, and entries with row >= col, the diagonal included, are skipped.
            for (int col = 0; col < n; col++)
            {
                int last_row = EMPTY;
                int length = p[col + 1] - p[col];

                if (length < 0)
                {
                    throw new ArgumentException(
                        string.Format("Column {0} has a negative length.", col), "p");
                }

                for (int j = p[col]; j < p[col + 1]; j++)
                {
                    int row = A[j];
                    if (row < 0 || row >= n)
                    {
                        throw new ArgumentException("Row out of range.", "A");
                    }

                    // mark[row] holds the last column that contained row, so equality with col
                    // means row already appeared in this column. EMPTY never equals a column
                    // index.
                    if (row <= last_row || mark[row] == col)
                    {
                        /* row index is unsorted or repeated */
                        stats[STATUS] = COLAMD_OK_BUT_JUMBLED;
                        stats[INFO1] = col;
                        stats[INFO2] = row;
                        stats[INFO3]++;
                        DEBUG1("symamd: row %d col %d unsorted/duplicate\n", row, col);
                    }

                    // The mark test keeps a repeated entry from being counted twice, so the counts
                    // match the de-duplicated M built below.
                    if (row < col && mark[row] != col)
                    {
                        /* off-diagonal entry in the strictly lower triangular part */
                        count[row]++;
                        count[col]++;
                    }
                    mark[row] = col;
                    last_row = row;
                }
            }

            /* if no duplicates then mark is not needed anymore */
            if (stats[STATUS] == COLAMD_OK)
            {
                mark = null;
            }

            /* === Compute column pointers of M ===================================== */

            /* use output permutation, perm, for column pointers of M */
            perm[0] = 0;
            // perm serves as workspace for M's column pointers and is overwritten with the
            // ordering by colamd. Example: count = {2, 1, 1} gives perm = {0, 2, 3, 4}.
            for (int col = 1; col <= n; col++)
            {
                perm[col] = perm[col - 1] + count[col - 1];
            }

            // count now becomes the insertion cursor for each column of M.
            for (int col = 0; col < n; col++)
            {
                count[col] = perm[col];
            }

            /* === Construct M ====================================================== */

            int nnz = perm[n];
            // Each row of M has exactly two entries. In the example, nnz = 4 gives 2 rows.
            n_row = nnz / 2;
            // Workspace for colamd, which keeps the column form, the row form and room for new
            // pivot rows in M. For n = 3, nnz = 4 and n_row = 2 this is 8 + 15 + 8 + 3 + 0 = 34.
            Mlen = 2 * nnz + 5 * n + 4 * n_row + n + nnz / 5;
            M = new int[Mlen];

            DEBUG0("symamd: M is %d-by-%d with %d entries, Mlen = %d\n", n_row, n, nnz, Mlen);
            // k numbers the rows of M in the order their entries are met.
            int k = 0;
            if (stats[STATUS] == COLAMD_OK)
            {
                /* matrix is OK */
                for (int col = 0; col < n; col++)
                {
                    ASSERT(p[col + 1] - p[col] >= 0);
                    for (int j = p[col]; j < p[col + 1]; j++)
                    {
                        int row = A[j];
                        ASSERT(row >= 0 && row < n);
                        if (row < col)
                        {
                            /* add row k to the pattern of columns row and col */
                            M[count[row]++] = k;
                            M[count[col]++] = k;
                            k++;
                        }
                    }
                }
            }
            else
            {
                /* matrix is jumbled: skip duplicate entries */
                DEBUG0("symamd: Duplicates in A.\n");

                // mark is reset because it still holds columns from the counting pass, which would
                // make first entries look repeated.
                for (int i = 0; i < n; i++)
                {
                    mark[i] = EMPTY;
                }

                for (int col = 0; col < n; col++)
                {
                    ASSERT(p[col + 1] - p[col] >= 0);
                    for (int j = p[col]; j < p[col + 1]; j++)
                    {
                        int row = A[j];
                        ASSERT(row >= 0 && row < n);
                        // Same test as the counting pass, so each column receives exactly count
                        // entries and k ends at n_row.
                        if (row < col && mark[row] != col)
                        {
                            M[count[row]++] = k;
                            M[count[col]++] = k;
                            k++;
                            mark[row] = col;
                        }
                    }
                }

                mark = null;
            }

            count = null;

            ASSERT(k == n_row);

            /* === Adjust the knobs for M =========================================== */

            double[] cknobs = (double[])knobs.Clone();
            // A row of M has two entries, and a threshold equal to the column count (at least 2
            // whenever rows exist) never kills it as dense.
            cknobs[DENSE_ROW] = 1.0;

            // A column of M has one entry per off-diagonal neighbour. Scaling by n / n_row makes
            // colamd's threshold, knob * n_row, equal to knobs[DENSE_ROW] * n. Example: knob 0.5,
            // n = 10 and n_row = 40 give 0.125, and 0.125 * 40 = 5.
            if (n_row != 0 && n < n_row)
            {
                cknobs[DENSE_COL] = knobs[DENSE_ROW] * n / n_row;
            }
            else
            {
                // A threshold equal to the row count never kills a column as dense, since no
                // column of M has more than n_row entries.
                cknobs[DENSE_COL] = 1.0;
            }

            DEBUG0("symamd: dense col knob for M: %g\n", cknobs[DENSE_COL]);

            /* === Order the columns of M =========================================== */

            int[] cstats = new int[COLAMD_STATS];
            // With no entries below the threshold there is nothing to order, so the identity
            // permutation is returned without calling colamd.
            if (n_row == 0)
            {
                for (int i = 0; i < n; i++)
                {
                    perm[i] = i;
                }
            }
            else if (!colamd(n_row, n, Mlen, M, perm, cknobs, cstats))
            {
                stats[STATUS] = COLAMD_ERROR_internal_error;
                M = null;
                DEBUG0("symamd: internal error!\n");
                return false;
            }

            // Each column of M stands for one row and column of the symmetric matrix, so M's dense
            // column count is reported for both.
            stats[DENSE_ROW] = cstats[DENSE_COL];
            stats[DENSE_COL] = cstats[DENSE_COL];
            stats[DEFRAG_COUNT] = cstats[DEFRAG_COUNT];

            M = null;
            DEBUG0("symamd: done.\n");
            return true;
        }

        /// <summary>
        /// Computes a column ordering of a sparse matrix. On output, p contains the permutation.
        /// </summary>
        /// <param name="rowCount">The number of rows of the matrix.</param>
        /// <param name="columnCount">The number of columns of the matrix.</param>
        /// <param name="Alen">The size of the array A.</param>
        /// <param name="A">The row indices of the matrix, followed by workspace.</param>
        /// <param name="p">The column pointers of the matrix, of size columnCount+1.</param>
        /// <param name="knobs">A parameter array of size COLAMD_KNOBS, or null to use the default values.</param>
        /// <param name="stats">An array that is used to return statistics about the computation.</param>
        /// <returns>True if the ordering was computed, false otherwise.</returns>
        public bool colamd(int rowCount, int columnCount, int Alen, int[] A, int[] p, double[] knobs, int[] stats)
        {
            if (stats == null)
            {
                DEBUG0("colamd: stats not present\n");
                return false;
            }

            int m;
            for (m = 0; m < COLAMD_STATS; m++)
            {
                stats[m] = 0;
            }

            stats[STATUS] = COLAMD_OK;
            stats[INFO1] = -1;
            stats[INFO2] = -1;

            if (A == null)
            {
                throw new ArgumentNullException("A");
            }
            if (p == null)
            {
                throw new ArgumentNullException("p");
            }
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            // nnz is read before p changes. p is later reused as the degree-list head array, so it
            // must have columnCount+1 entries.
            int nnz = p[columnCount];
            if (p[0] != 0)
                throw new ArgumentException("First entry is not zero.", "p");

            int n_row2;
            int n_col2;
            int ngarbage;
            int max_deg;

            if (knobs == null)
            {
                double[] default_knobs = new double[COLAMD_KNOBS];
                symamd_set_defaults(default_knobs);
                knobs = default_knobs;
            }

            /* === Allocate the Column and Row arrays ================================ */

            Col_start = new int[columnCount];
            Col_length = new int[columnCount];
            // Parent and thickness share storage: thickness is used while a column is alive,
            // parent only after it is absorbed. Order likewise overwrites score once a column is
            // killed.
            Col_parent = Col_thickness = new int[columnCount];
            Col_order = Col_score = new int[columnCount];
            // prev, hash and headhash share storage, as do degree_next and hash_next. A column
            // leaves its degree list before it is hashed and is relinked only after supercolumn
            // detection.
            Col_prev = Col_hash = Col_headhash = new int[columnCount];
            Col_hash_next = Col_degree_next = new int[columnCount];
            Row_start = new int[rowCount];
            Row_length = new int[rowCount];
            // Row_p is used only while building the row form, and init_rows_cols sets Row_degree
            // after that.
            Row_p = Row_degree = new int[rowCount];
            // Row_first_column is written only during garbage collection, which is always followed
            // by clear_mark to restore the marks.
            Row_first_column = Row_mark = new int[rowCount];

            /* === Construct the row and column data structures ===================== */

            if (!init_rows_cols(rowCount, columnCount, A, p, stats))
            {
                DEBUG0("colamd: Matrix invalid\n");
                return false;
            }

            /* === Initialize scores, kill dense rows/columns ======================= */

            init_scoring(rowCount, columnCount, A, p, knobs, out n_row2, out n_col2, out max_deg);

            /* === Order the supercolumns =========================================== */

            ngarbage = find_ordering(rowCount, columnCount, Alen, A, p, n_col2, max_deg, 2 * nnz);

            /* === Order the non-principal columns ================================== */

            order_children(columnCount, p);

            stats[DENSE_ROW] = rowCount - n_row2;       /* # dense rows */
            stats[DENSE_COL] = columnCount - n_col2;    /* # dense columns */
            stats[DEFRAG_COUNT] = ngarbage;             /* # garbage collections */

            DEBUG0("colamd: done.\n");

            return true;
        }

        /// <summary>
        /// Takes the column form of the matrix in A and creates the row form of the
        /// matrix. Also, row and column attributes are stored in the Col and Row arrays.
        /// If the columns are un-sorted or contain duplicate row indices, this routine
        /// will also sort and remove duplicate row indices from the column form of the matrix.
        /// </summary>
        bool init_rows_cols(int rowCount, int columnCount, int[] A, int[] p, int[] stats)
        {
            /* === Initialize columns, and check column pointers ==================== */

            for (int col = 0; col < columnCount; col++)
            {
                // Col_start keeps the column starts, since p is rewritten below when the matrix is
                // jumbled and later reused as the head array.
                Col_start[col] = p[col];
                Col_length[col] = p[col + 1] - p[col];

                if (Col_length[col] < 0)
                {
                    throw new ArgumentException(
                        string.Format("Column {0} has length less than zero.", col), "p");
                }

                // Every column starts as a supercolumn of thickness one.
                Col_thickness[col] = 1;
                Col_score[col] = 0;
                Col_prev[col] = EMPTY;
                Col_degree_next[col] = EMPTY;
            }

            /* === Scan columns, compute row degrees, and check row indices ========= */

            stats[INFO3] = 0;   /* number of duplicate or unsorted row indices */

            for (int row = 0; row < rowCount; row++)
            {
                Row_length[row] = 0;
                // EMPTY never equals a column index, so the first sight of a row is never taken
                // for a duplicate.
                Row_mark[row] = EMPTY;
            }

            for (int col = 0; col < columnCount; col++)
            {
                int last_row = EMPTY;

                // Start and end indices of the column's row indices
                int idx = p[col];
                int idxEnd = p[col + 1];

                while (idx < idxEnd)
                {
                    int row = A[idx++];

                    // Columns are scanned in increasing order, so Row_mark[row] == col means row
                    // already appeared in this column.
                    if (row <= last_row || Row_mark[row] == col)
                    {
                        // unsorted column or duplicate entry
                        stats[STATUS] = COLAMD_OK_BUT_JUMBLED;
                        stats[INFO1] = col;
                        stats[INFO2] = row;
                        stats[INFO3]++;
                        DEBUG1("colamd: row %d col %d unsorted/duplicate\n", row, col);
                    }

                    // Row lengths count distinct entries only, and a column loses one from its
                    // length per duplicate, so both describe the de-duplicated matrix.
                    if (Row_mark[row] != col)
                    {
                        Row_length[row]++;
                    }
                    else
                    {
                        /* this is a repeated entry in the column */
                        Col_length[col]--;
                    }
                    Row_mark[row] = col;
                    last_row = row;
                }
            }

            /* === Compute row pointers ============================================= */

            /* row form of the matrix starts directly after the column form */
            Row_start[0] = p[columnCount];
            // The row form is placed right after the nnz column entries, so for nnz = 10 rows
            // start at A[10]. Row_p is each row's fill cursor.
            Row_p[0] = Row_start[0];
            // Marks are reset so the jumbled fill below can detect a row already taken from the
            // current column.
            Row_mark[0] = EMPTY;

            for (int row = 1; row < rowCount; row++)
            {
                Row_start[row] = Row_start[row - 1] + Row_length[row - 1];
                Row_p[row] = Row_start[row];
                Row_mark[row] = EMPTY;
            }

            /* === Create row form ================================================== */

            if (stats[STATUS] == COLAMD_OK_BUT_JUMBLED)
            {
                /* if cols jumbled, watch for repeated row indices */
                for (int col = 0; col < columnCount; col++)
                {
                    int j = p[col];
                    int jEnd = p[col + 1];
                    while (j < jEnd)
                    {
                        int row = A[j++];
                        // Skips repeated entries so each row receives each column once.
                        if (Row_mark[row] != col)
                        {
                            A[Row_p[row]++] = col;
                            Row_mark[row] = col;
                        }
                    }
                }
            }
            else
            {
                /* if cols not jumbled, we don't need the mark */
                for (int col = 0; col < columnCount; col++)
                {
                    int i = p[col];
                    int end = p[col + 1];
                    while (i < end)
                    {
                        // Columns are visited in increasing order, so every row lists its columns
                        // in increasing order.
                        A[Row_p[A[i++]]++] = col;
                    }
                }
            }

            /* === Clear the row marks and set row degrees ========================== */

            for (int row = 0; row < rowCount; row++)
            {
                // Must follow the fill, because Row_degree shares storage with Row_p. A mark of
                // zero is a live row below any tag value.
                Row_mark[row] = 0;
                Row_degree[row] = Row_length[row];
            }

            /* === See if we need to re-create columns ============================== */

            if (stats[STATUS] == COLAMD_OK_BUT_JUMBLED)
            {
                DEBUG0("colamd: reconstructing column form, matrix jumbled\n");

                /* === Compute col pointers ========================================= */

                Col_start[0] = 0;
                // The rebuild uses p as write cursors. Afterwards p[col] points past column col,
                // and only Col_start keeps the starts.
                p[0] = Col_start[0];
                for (int col = 1; col < columnCount; col++)
                {
                    // Without duplicates the columns are no longer than before, so the rebuilt
                    // column form fits in front of the row form.
                    Col_start[col] = Col_start[col - 1] + Col_length[col - 1];
                    p[col] = Col_start[col];
                }

                /* === Re-create col form =========================================== */

                for (int row = 0; row < rowCount; row++)
                {
                    int idx = Row_start[row];
                    int idxEnd = idx + Row_length[row];

                    while (idx < idxEnd)
                    {
                        // Rows are scanned in increasing order, so each rebuilt column is sorted
                        // and free of duplicates.
                        A[p[A[idx++]]++] = row;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Kills dense or empty columns and rows, calculates an initial score for
        /// each column, and places all columns in the degree lists.
        /// </summary>
        void init_scoring(int rowCount, int columnCount, int[] A, int[] head, double[] knobs,
            out int p_n_row2, out int p_n_col2, out int p_max_deg)
        {
            int col;
            int row;
            int deg;
            int score;
            int next_col;

            /* === Extract knobs ==================================================== */

            int dense_row_count = Math.Max(0, (int)Math.Min(knobs[DENSE_ROW] * columnCount, columnCount));
            int dense_col_count = Math.Max(0, (int)Math.Min(knobs[DENSE_COL] * rowCount, rowCount));

            DEBUG1("colamd: densecount: %d %d\n", dense_row_count, dense_col_count);

            int min_score;
            int max_deg = 0;
            int n_col2 = columnCount;
            int n_row2 = rowCount;

            /* === Kill empty columns =============================================== */

            for (col = columnCount - 1; col >= 0; col--)
            {
                deg = Col_length[col];
                // Scanning from the last column down with --n_col2 gives killed columns the last
                // positions, in index order. With 5 columns and columns 1 and 3 empty, column 3
                // gets 4 and column 1 gets 3.
                if (deg == 0)
                {
                    /* this is an empty column, kill and order it last */
                    Col_order[col] = --n_col2;
                    kill_col(col);
                }
            }

            DEBUG1("colamd: null columns killed: %d\n", columnCount - n_col2);

            /* === Kill dense columns =============================================== */

            for (col = columnCount - 1; col >= 0; col--)
            {
                if (!is_col_dead(col))
                {
                    deg = Col_length[col];
                    if (deg > dense_col_count)
                    {
                        /* this is a dense column, kill and order it last */
                        Col_order[col] = --n_col2;

                        /* decrement the row degrees */
                        int idx = Col_start[col];
                        int idxEnd = idx + Col_length[col];
                        while (idx < idxEnd)
                        {
                            // Row degrees drop so rows are judged dense only on the columns that
                            // remain.
                            Row_degree[A[idx++]]--;
                        }

                        kill_col(col);
                    }
                }
            }

            DEBUG1("colamd: Dense and null columns killed: %d\n", columnCount - n_col2);

            /* === Kill dense and empty rows ======================================== */

            for (row = 0; row < rowCount; row++)
            {
                deg = Row_degree[row];
                ASSERT(deg >= 0 && deg <= columnCount);
                // Empty rows are killed along with dense ones; only rows that stay alive count
                // toward max_deg.
                if (deg > dense_row_count || deg == 0)
                {
                    /* kill a dense or empty row */
                    kill_row(row);
                    --n_row2;
                }
                else
                {
                    /* keep track of max degree of remaining rows */
                    max_deg = Math.Max(max_deg, deg);
                }
            }

            DEBUG1("colamd: Dense and null rows killed: %d\n", rowCount - n_row2);

            /* === Compute initial column scores ==================================== */

            for (col = columnCount - 1; col >= 0; col--)
            {
                if (!is_col_dead(col))
                {
                    score = 0;
                    int idxCol = Col_start[col];
                    int cnt = idxCol;
                    int idxColEnd = idxCol + Col_length[col];
                    while (idxCol < idxColEnd)
                    {
                        // Live rows are moved to the front of the column in place; the write
                        // position never passes the read position.
                        row = A[idxCol++];
                        if (!is_row_dead(row))
                        {
                            /* compact the column and add the row degree to the score */
                            A[cnt++] = row;
                            // Each row adds its other columns to the score. The cap at columnCount
                            // keeps the score a valid index into head and stops overflow.
                            score += Row_degree[row] - 1;
                            score = Math.Min(score, columnCount);
                        }
                    }

                    int newColSize = cnt - Col_start[col];
                    // A column whose rows were all killed is ordered last, like an empty column.
                    if (newColSize == 0)
                    {
                        /* a newly-made null column (all rows in this col are dense or empty) */
                        DEBUG2("Newly null killed: %d\n", col);
                        Col_order[col] = --n_col2;
                        kill_col(col);
                    }
                    else
                    {
                        /* set column length and set score */
                        ASSERT(score >= 0);
                        ASSERT(score <= columnCount);
                        Col_length[col] = newColSize;
                        Col_score[col] = score;
                    }
                }
            }

            DEBUG1("colamd: Dense, null, and newly-null columns killed: %d\n", columnCount - n_col2);

            /* === Initialize degree lists ========================================== */

            for (col = 0; col <= columnCount; col++)
            {
                // head is the p array and needs columnCount + 1 entries, one per score from 0 to
                // columnCount.
                head[col] = EMPTY;
            }
            min_score = columnCount;

            /* place in reverse order, so low column indices are
             * at the front of the lists.  This is to encourage
             * natural tie-breaking */

            for (col = columnCount - 1; col >= 0; col--)
            {
                if (is_col_alive(col))
                {
                    DEBUG4("place %d score %d minscore %d ncol %d\n", col, Col_score[col], min_score, columnCount);
                    score = Col_score[col];
                    ASSERT(min_score >= 0);
                    ASSERT(min_score <= columnCount);
                    ASSERT(score >= 0);
                    ASSERT(score <= columnCount);
                    ASSERT(head[score] >= EMPTY);

                    /* now add this column to dList at proper score location */
                    next_col = head[score];
                    Col_prev[col] = EMPTY;
                    Col_degree_next[col] = next_col;
                    if (next_col != EMPTY)
                    {
                        Col_prev[next_col] = col;
                    }
                    head[score] = col;

                    min_score = Math.Min(min_score, score);
                }
            }

            p_n_col2 = n_col2;
            p_n_row2 = n_row2;
            p_max_deg = max_deg;
        }

        /// <summary>
        /// Orders the principal columns using an approximate minimum degree ordering.
        /// Returns the number of garbage collections performed.
        /// </summary>
        int find_ordering(int rowCount, int columnCount, int Alen, int[] A, int[] head, int n_col2, int max_deg, int pfree)
        {
            int k;
            int pivot_col;
            int pivot_row;
            int pivot_row_start;
            int pivot_row_degree;
            int pivot_row_length;
            int pivot_col_score;
            int pivot_col_thickness;
            int needed_memory;
            int col;
            int row;
            int col_thickness;
            int cur_score;
            int max_score;
            int set_difference;
            int row_mark;
            int head_column;
            int first_col;
            int prev_col;
            int next_col;
            uint hash;
            int tag_mark;
            int min_score;
            int ngarbage = 0;

            // Row marks hold tag_mark plus a set difference of at most columnCount, so keeping
            // tag_mark below this bound prevents overflow.
            int max_mark = int.MaxValue - columnCount;

            /* === Initialization and clear mark ==================================== */

            tag_mark = clear_mark(rowCount);
            min_score = 0;
            DEBUG1("colamd: Ordering, n_col2=%d\n", n_col2);

            /* === Order the columns ================================================ */

            k = 0;
            while (k < n_col2)
            {
                /* === Select pivot column, and order it ============================ */

                ASSERT(min_score >= 0);
                ASSERT(min_score <= columnCount);
                ASSERT(head[min_score] >= EMPTY);

                /* get pivot column from head of minimum degree list */
                while (head[min_score] == EMPTY && min_score < columnCount)
                {
                    min_score++;
                }
                pivot_col = head[min_score];
                ASSERT(pivot_col >= 0 && pivot_col <= columnCount);
                next_col = Col_degree_next[pivot_col];
                head[min_score] = next_col;
                if (next_col != EMPTY)
                {
                    Col_prev[next_col] = EMPTY;
                }

                ASSERT(is_col_alive(pivot_col));
                DEBUG3("Pivot col: %d\n", pivot_col);

                /* remember score for defrag check */
                pivot_col_score = Col_score[pivot_col];

                /* the pivot column is the kth column in the pivot order */
                Col_order[pivot_col] = k;

                /* increment order count by column thickness */
                pivot_col_thickness = Col_thickness[pivot_col];
                // A supercolumn of thickness t takes positions k through k + t - 1; order_children
                // fills the rest with its absorbed columns.
                k += pivot_col_thickness;
                ASSERT(pivot_col_thickness > 0);

                /* === Garbage_collection, if necessary ============================= */

                needed_memory = Math.Min(pivot_col_score, columnCount - k);
                if (pfree + needed_memory >= Alen)
                {
                    pfree = garbage_collection(rowCount, columnCount, A, ref pfree);
                    ngarbage++;
                    ASSERT(pfree + needed_memory < Alen);
                    // Garbage collection stores first column indices in Row_mark's storage, so the
                    // marks must be cleared again.
                    tag_mark = clear_mark(rowCount);
                }

                /* === Compute pivot row pattern ==================================== */

                /* get starting location for this new merged row */
                pivot_row_start = pfree;

                /* initialize new row counts to zero */
                pivot_row_degree = 0;

                /* tag pivot column as having been visited so it isn't included */
                /* in merged pivot row */
                Col_thickness[pivot_col] = -pivot_col_thickness;

                /* pivot row is the union of all rows in the pivot column pattern */
                int idx = Col_start[pivot_col];
                int idxEnd = idx + Col_length[pivot_col];
                while (idx < idxEnd)
                {
                    row = A[idx++];
                    DEBUG4("Pivot col pattern %d %d\n", is_row_alive(row), row);
                    /* skip if row is dead */
                    if (!is_row_dead(row))
                    {
                        int idx2 = Row_start[row];
                        int idx2End = idx2 + Row_length[row];
                        while (idx2 < idx2End)
                        {
                            col = A[idx2++];
                            /* add the column, if alive and untagged */
                            col_thickness = Col_thickness[col];
                            // A negative thickness tags a column already placed in this pivot row,
                            // so each column appears once. The pivot column was tagged beforehand
                            // and is left out.
                            if (col_thickness > 0)
                            {
                                if (is_col_alive(col))
                                {
                                    /* tag column in pivot row */
                                    Col_thickness[col] = -col_thickness;
                                    ASSERT(pfree < Alen);
                                    /* place column in pivot row */
                                    A[pfree++] = col;
                                    // Degree counts original columns, so a supercolumn adds its
                                    // full thickness.
                                    pivot_row_degree += col_thickness;
                                }
                            }
                        }
                    }
                }

                /* clear tag on pivot column */
                Col_thickness[pivot_col] = pivot_col_thickness;
                max_deg = Math.Max(max_deg, pivot_row_degree);

                /* === Kill all rows used to construct pivot row ==================== */

                idx = Col_start[pivot_col];
                idxEnd = idx + Col_length[pivot_col];
                while (idx < idxEnd)
                {
                    row = A[idx++];
                    DEBUG3("Kill row in pivot col: %d\n", row);
                    // Every row of the pivot column is merged into the new pivot row, so all are
                    // killed. One of them is revived below with the new pattern.
                    kill_row(row);
                }

                /* === Select a row index to use as the new pivot row =============== */

                pivot_row_length = pfree - pivot_row_start;
                // The first row of the pivot column is reused as the index of the new pivot row,
                // since that row is now dead.
                if (pivot_row_length > 0)
                {
                    /* pick the "pivot" row arbitrarily (first row in col) */
                    pivot_row = A[Col_start[pivot_col]];
                    DEBUG3("Pivotal row is %d\n", pivot_row);
                }
                else
                {
                    /* there is no pivot row, since it is of zero length */
                    pivot_row = EMPTY;
                    ASSERT(pivot_row_length == 0);
                }
                ASSERT(Col_length[pivot_col] > 0 || pivot_row_length == 0);

                /* === Compute set differences ====================================== */

                DEBUG3("** Computing set differences phase. **\n");
                DEBUG3("Pivot row: ");

                int idxRow = pivot_row_start;
                int idxRowEnd = idxRow + pivot_row_length;
                while (idxRow < idxRowEnd)
                {
                    col = A[idxRow++];
                    ASSERT(is_col_alive(col) && col != pivot_col);
                    DEBUG3("Col: %d\n", col);

                    /* clear tags used to construct pivot row pattern */
                    col_thickness = -Col_thickness[col];
                    ASSERT(col_thickness > 0);
                    // Restores the thickness sign flipped while building the pivot row.
                    Col_thickness[col] = col_thickness;

                    /* === Remove column from degree list =========================== */

                    cur_score = Col_score[col];
                    prev_col = Col_prev[col];
                    next_col = Col_degree_next[col];
                    ASSERT(cur_score >= 0);
                    ASSERT(cur_score <= columnCount);
                    ASSERT(cur_score >= EMPTY);
                    // The column leaves its degree list here, because its score changes below and
                    // its list links are reused for hashing.
                    if (prev_col == EMPTY)
                    {
                        head[cur_score] = next_col;
                    }
                    else
                    {
                        Col_degree_next[prev_col] = next_col;
                    }
                    if (next_col != EMPTY)
                    {
                        Col_prev[next_col] = prev_col;
                    }

                    /* === Scan the column ========================================== */

                    int idxCol = Col_start[col];
                    int idxColEnd = idxCol + Col_length[col];
                    while (idxCol < idxColEnd)
                    {
                        row = A[idxCol++];
                        row_mark = Row_mark[row];
                        /* skip if dead */
                        if (!is_row_marked_dead(row_mark))
                        {
                            ASSERT(row != pivot_row);
                            // A mark below tag_mark means the row has not been met in this step,
                            // so its difference starts at its full degree.
                            set_difference = row_mark - tag_mark;
                            /* check if the row has been seen yet */
                            if (set_difference < 0)
                            {
                                ASSERT(Row_degree[row] <= max_deg);
                                set_difference = Row_degree[row];
                            }
                            /* subtract column thickness from this row's set difference */
                            set_difference -= col_thickness;
                            ASSERT(set_difference >= 0);
                            /* absorb this row if the set difference becomes zero */
                            if (set_difference == 0)
                            {
                                DEBUG3("aggressive absorption. Row: %d\n", row);
                                kill_row(row);
                            }
                            else
                            {
                                /* save the new mark */
                                Row_mark[row] = set_difference + tag_mark;
                            }
                        }
                    }
                }

                /* === Add up set differences for each column ======================= */

                DEBUG3("** Adding set differences phase. **\n");

                idxRow = pivot_row_start;
                idxRowEnd = idxRow + pivot_row_length;
                while (idxRow < idxRowEnd)
                {
                    col = A[idxRow++];
                    ASSERT(is_col_alive(col) && col != pivot_col);
                    hash = 0;
                    cur_score = 0;
                    int idxCol = Col_start[col];
                    int cnt = idxCol;
                    int idxColEnd = idxCol + Col_length[col];

                    DEBUG4("Adding set diffs for Col: %d.\n", col);

                    while (idxCol < idxColEnd)
                    {
                        row = A[idxCol++];
                        ASSERT(row >= 0 && row < rowCount);
                        row_mark = Row_mark[row];
                        /* skip if dead */
                        if (!is_row_marked_dead(row_mark))
                        {
                            ASSERT(row_mark > tag_mark);
                            /* compact the column */
                            A[cnt++] = row;
                            /* compute hash function */
                            hash += (uint)row;
                            /* add set difference */
                            cur_score += row_mark - tag_mark;
                            /* integer overflow... */
                            cur_score = Math.Min(cur_score, columnCount);
                        }
                    }

                    /* recompute the column's length */
                    Col_length[col] = cnt - Col_start[col];

                    /* === Further mass elimination ================================= */

                    if (Col_length[col] == 0)
                    {
                        DEBUG4("further mass elimination. Col: %d\n", col);
                        /* nothing left but the pivot row in this column */
                        kill_col(col);
                        // Read after kill_col, which changes only Col_start, so the thickness is
                        // still intact.
                        pivot_row_degree -= Col_thickness[col];
                        ASSERT(pivot_row_degree >= 0);
                        /* order it */
                        Col_order[col] = k;
                        /* increment order count by column thickness */
                        k += Col_thickness[col];
                    }
                    else
                    {
                        /* === Prepare for supercolumn detection ==================== */

                        DEBUG4("Preparing supercol detection for Col: %d.\n", col);

                        /* save score so far */
                        Col_score[col] = cur_score;

                        /* add column to hash table, for supercolumn detection */
                        hash %= (uint)(columnCount + 1);

                        DEBUG4(" Hash = %d, columnCount = %d.\n", hash, columnCount);
                        ASSERT(hash <= columnCount);

                        head_column = head[(int)hash];
                        // Hash buckets share head with the degree lists. If list "hash" has a
                        // first column, the bucket head lives in that column's Col_headhash, its
                        // Col_prev slot, which is EMPTY for a list head. Otherwise head holds
                        // -(col + 2), which stays below EMPTY.
                        if (head_column > EMPTY)
                        {
                            /* degree list "hash" is non-empty, use prev (shared3) of */
                            /* first column in degree list as head of hash bucket */
                            first_col = Col_headhash[head_column];
                            Col_headhash[head_column] = col;
                        }
                        else
                        {
                            /* degree list "hash" is empty, use head as hash bucket */
                            first_col = -(head_column + 2);
                            head[(int)hash] = -(col + 2);
                        }
                        Col_hash_next[col] = first_col;

                        /* save hash function in Col [col].shared3.hash */
                        Col_hash[col] = (int)hash;
                        ASSERT(is_col_alive(col));
                    }
                }

                /* === Supercolumn detection ======================================== */

                DEBUG3("** Supercolumn detection phase. **\n");

                detect_super_cols(A, head, pivot_row_start, pivot_row_length);

                /* === Kill the pivotal column ====================================== */

                kill_col(pivot_col);

                /* === Clear mark =================================================== */

                tag_mark += (max_deg + 1);
                // Every mark set this step is at most tag_mark + max_deg, so advancing by max_deg
                // + 1 makes all of them read as unseen without clearing. Example: tag 1 and
                // max_deg 4 give marks up to 5 and a new tag of 6.
                if (tag_mark >= max_mark)
                {
                    DEBUG2("clearing tag_mark\n");
                    tag_mark = clear_mark(rowCount);
                }

                /* === Finalize the new pivot row, and column scores ================ */

                DEBUG3("** Finalize scores phase. **\n");

                /* for each column in pivot row */
                idxRow = pivot_row_start;
                int new_idxRow = idxRow;
                idxRowEnd = idxRow + pivot_row_length;
                while (idxRow < idxRowEnd)
                {
                    col = A[idxRow++];
                    /* skip dead columns */
                    if (!is_col_dead(col))
                    {
                        // Drops columns killed by mass elimination or absorbed as supercolumns.
                        // Appending the pivot row has room: each column shared a row with the
                        // pivot column, and that row was killed and compacted out, freeing a slot.
                        A[new_idxRow++] = col;
                        /* add new pivot row to column */
                        A[Col_start[col] + Col_length[col]++] = pivot_row;

                        /* retrieve score so far and add on pivot row's degree. */
                        cur_score = Col_score[col] + pivot_row_degree;

                        /* calculate the max possible score as the number of */
                        /* external columns minus the 'k' value minus the */
                        /* columns thickness */
                        max_score = columnCount - k - Col_thickness[col];

                        /* make the score the external degree of the union-of-rows */
                        cur_score -= Col_thickness[col];

                        /* make sure score is less or equal than the max score */
                        cur_score = Math.Min(cur_score, max_score);
                        ASSERT(cur_score >= 0);

                        /* store updated score */
                        Col_score[col] = cur_score;

                        /* === Place column back in degree list ===================== */

                        ASSERT(min_score >= 0);
                        ASSERT(min_score <= columnCount);
                        ASSERT(cur_score >= 0);
                        ASSERT(cur_score <= columnCount);
                        ASSERT(head[cur_score] >= EMPTY);
                        next_col = head[cur_score];
                        Col_degree_next[col] = next_col;
                        Col_prev[col] = EMPTY;
                        if (next_col != EMPTY)
                        {
                            Col_prev[next_col] = col;
                        }
                        head[cur_score] = col;

                        /* see if this score is less than current min */
                        min_score = Math.Min(min_score, cur_score);
                    }
                }

                /* === Resurrect the new pivot row ================================== */

                if (pivot_row_degree > 0)
                {
                    /* update pivot row length to reflect any cols that were killed */
                    /* during super-col detection and mass elimination */
                    Row_start[pivot_row] = pivot_row_start;
                    // The length comes from the compacted pattern, so killed columns are not
                    // counted.
                    Row_length[pivot_row] = new_idxRow - pivot_row_start;
                    Row_degree[pivot_row] = pivot_row_degree;
                    // A mark of zero makes the row alive again and below any tag value.
                    Row_mark[pivot_row] = 0;
                    /* pivot row is no longer dead */
                }
            }

            return ngarbage;
        }

        /// <summary>
        /// The find_ordering routine has ordered all of the principal columns (the
        /// representatives of the supercolumns). The non-principal columns have not
        /// yet been ordered. This routine orders those columns by walking up the
        /// parent tree (a column is a child of the column which absorbed it). The
        /// final permutation vector is then placed in p.
        /// </summary>
        void order_children(int columnCount, int[] p)
        {
            int col;
            int c;

            /* === Order each non-principal column ================================== */

            for (col = 0; col < columnCount; col++)
            {
                /* find an un-ordered non-principal column */
                ASSERT(is_col_dead(col));
                // JUST_DEAD in Col_start marks a column absorbed into another, and its Col_order
                // was set to EMPTY then. DEAD_COL marks a principal column that already has an
                // order.
                if (!is_col_dead_principal(col) && Col_order[col] == EMPTY)
                {
                    int parent = col;
                    /* once found, find its principal parent */
                    do
                    {
                        // Parent shares storage with thickness, and the walk stops at the
                        // principal column, so a principal's thickness is never read as a parent.
                        parent = Col_parent[parent];
                    } while (!is_col_dead_principal(parent));

                    /* now, order all un-ordered non-principal columns along path */
                    /* to this parent.  collapse tree at the same time */
                    c = col;
                    /* get order of parent */
                    int order = Col_order[parent];

                    // Each absorbed column takes the parent's current position and the parent
                    // moves one place up. Example: a parent at 4 with two absorbed columns gives
                    // them 4 and 5 and ends at 6.
                    do
                    {
                        ASSERT(Col_order[c] == EMPTY);

                        /* order this column */
                        Col_order[c] = order++;
                        /* collapse tree */
                        Col_parent[c] = parent;

                        /* get immediate parent of this column */
                        c = Col_parent[c];

                        /* continue until we hit an ordered column. */
                    } while (Col_order[c] == EMPTY);

                    /* re-order the super_col parent to largest order for this group */
                    Col_order[parent] = order;
                }
            }

            /* === Generate the permutation ========================================= */

            for (c = 0; c < columnCount; c++)
            {
                // Col_order holds each column's position, so this builds the inverse: p[i] is the
                // column placed i-th.
                p[Col_order[c]] = c;
            }
        }

        /// <summary>
        /// Detects supercolumns by finding matches between columns in the hash buckets.
        /// Check amongst columns in the set A [row_start ... row_start + row_length-1].
        /// The columns under consideration are currently *not* in the degree lists,
        /// and have already been placed in the hash buckets.
        /// </summary>
        void detect_super_cols(int[] A, int[] head, int row_start, int row_length)
        {
            int idxRow = row_start;
            int idxRowEnd = idxRow + row_length;
            while (idxRow < idxRowEnd)
            {
                int col = A[idxRow++];

                // Columns absorbed earlier in this loop are skipped.
                if (is_col_dead(col))
                {
                    continue;
                }

                /* get hash number for this column */
                int hash = Col_hash[col];

                /* === Get the first column in this hash bucket ===================== */

                int head_column = head[hash];
                int first_col;
                if (head_column > EMPTY)
                {
                    first_col = Col_headhash[head_column];
                }
                else
                {
                    first_col = -(head_column + 2);
                }

                /* === Consider each column in the hash bucket ====================== */

                int super_c = first_col;
                while (super_c != EMPTY)
                {
                    ASSERT(is_col_alive(super_c));
                    ASSERT(Col_hash[super_c] == hash);
                    // Only columns of equal length and score can match. Rows are compared position
                    // by position, so a match also needs the same order.
                    int length = Col_length[super_c];

                    /* prev_c is the column preceding column c in the hash bucket */
                    int prev_c = super_c;

                    /* === Compare super_c with all columns after it ================ */

                    int c = Col_hash_next[super_c];
                    while (c != EMPTY)
                    {
                        ASSERT(c != super_c);
                        ASSERT(is_col_alive(c));
                        ASSERT(Col_hash[c] == hash);

                        /* not identical if lengths or scores are different */
                        if (Col_length[c] != length || Col_score[c] != Col_score[super_c])
                        {
                            prev_c = c;
                        }
                        else
                        {
                            /* compare the two columns */
                            int cp1 = Col_start[super_c];
                            int cp2 = Col_start[c];

                            int i;
                            for (i = 0; i < length; i++)
                            {
                                /* the columns are "clean" (no dead rows) */
                                ASSERT(is_row_alive(A[cp1]));
                                ASSERT(is_row_alive(A[cp2]));
                                /* row indices will same order for both supercols, */
                                /* no gather scatter necessary */
                                if (A[cp1++] != A[cp2++])
                                {
                                    break;
                                }
                            }

                            /* the two columns are different if the for-loop "broke" */
                            if (i != length)
                            {
                                prev_c = c;
                            }
                            else
                            {
                                /* === Got it!  two columns are identical =========== */

                                ASSERT(Col_score[c] == Col_score[super_c]);

                                // Thickness must be added before Col_parent[c] is set, since
                                // parent and thickness share storage.
                                Col_thickness[super_c] += Col_thickness[c];
                                Col_parent[c] = super_c;
                                // JUST_DEAD keeps c apart from principal columns in
                                // order_children. Setting Col_order to EMPTY also overwrites c's
                                // score, which shares storage.
                                remove_col(c);
                                /* order c later, in order_children() */
                                Col_order[c] = EMPTY;
                                /* remove c from hash bucket */
                                Col_hash_next[prev_c] = Col_hash_next[c];
                            }
                        }

                        // prev_c stays put after an unlink, and c still holds its successor, so
                        // the scan continues correctly.
                        c = Col_hash_next[c];
                    }

                    super_c = Col_hash_next[super_c];
                }

                /* === Empty this hash bucket ======================================= */

                if (head_column > EMPTY)
                {
                    /* corresponding degree list "hash" is not empty */
                    Col_headhash[head_column] = EMPTY;
                }
                else
                {
                    /* corresponding degree list "hash" is empty */
                    head[hash] = EMPTY;
                }
            }
        }

        /// <summary>
        /// Defragments and compacts columns and rows in the workspace A. Used when
        /// all available memory has been used while performing row merging. Returns
        /// the index of the first free position in A, after garbage collection.
        /// </summary>
        int garbage_collection(int rowCount, int columnCount, int[] A, ref int pfree)
        {
            int psrc;
            int pdest = 0;
            int j;
            int r;
            int c;
            int length;

            /* === Defragment the columns =========================================== */

            for (c = 0; c < columnCount; c++)
            {
                if (is_col_alive(c))
                {
                    psrc = Col_start[c];

                    /* move and compact the column */
                    ASSERT(pdest <= psrc);
                    // Columns move toward the front in index order, and each lies at or after its
                    // new start, so copying forward never overwrites unread entries.
                    Col_start[c] = pdest;
                    length = Col_length[c];
                    for (j = 0; j < length; j++)
                    {
                        r = A[psrc++];
                        // Dead rows are dropped from each column.
                        if (is_row_alive(r))
                        {
                            A[pdest++] = r;
                        }
                    }
                    Col_length[c] = pdest - Col_start[c];
                }
            }

            /* === Prepare to defragment the rows =================================== */

            for (r = 0; r < rowCount; r++)
            {
                if (is_row_alive(r))
                {
                    // A zero-length row has no first entry to carry the start tag, so it is
                    // killed.
                    if (Row_length[r] == 0)
                    {
                        /* this row is of zero length.  cannot compact it, so kill it */
                        DEBUG3("Defrag row kill\n");
                        kill_row(r);
                    }
                    else
                    {
                        /* save first column index in Row [r].shared2.first_column */
                        psrc = Row_start[r];
                        // The first entry is saved so its slot can hold hide(r). Every other value
                        // in the scanned area is an index, never negative, so the tags are the
                        // only negatives.
                        Row_first_column[r] = A[psrc];
                        ASSERT(is_row_alive(r));
                        /* flag the start of the row with the one's complement of row */
                        A[psrc] = hide(r);
                    }
                }
            }

            /* === Defragment the rows ============================================== */

            psrc = pdest;
            // Rows are met in address order, the same order they are compacted in, so pdest never
            // passes psrc.
            while (psrc < pfree)
            {
                /* find a negative number ... the start of a row */
                if (A[psrc++] < 0)
                {
                    // Steps back to the tag, which is then replaced by the saved first entry.
                    psrc--;
                    /* get the row index */
                    r = hide(A[psrc]);
                    ASSERT(r >= 0 && r < rowCount);
                    /* restore first column index */
                    A[psrc] = Row_first_column[r];
                    ASSERT(is_row_alive(r));

                    /* move and compact the row */
                    ASSERT(pdest <= psrc);
                    Row_start[r] = pdest;
                    length = Row_length[r];
                    for (j = 0; j < length; j++)
                    {
                        c = A[psrc++];
                        // Dead columns are dropped from each row.
                        if (is_col_alive(c))
                        {
                            A[pdest++] = c;
                        }
                    }
                    Row_length[r] = pdest - Row_start[r];
                }
            }

            /* === Return the new value of pfree ==================================== */

            return pdest;
        }

        /// <summary>
        /// Clears the Row_mark array, and returns the new tag_mark.
        /// </summary>
        int clear_mark(int rowCount)
        {
            // Dead rows keep their negative marks. Live rows get zero, and the returned tag of 1
            // makes all of them read as unseen.
            for (int r = 0; r < rowCount; r++)
            {
                if (is_row_alive(r))
                {
                    Row_mark[r] = 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// Prints the statistics of an ordering.
        /// </summary>
        static void print_report(string method, int[] stats)
        {
            if (stats == null)
            {
                PRINTF("%s: No statistics available.\n", method);
                return;
            }

            int i1 = stats[INFO1];
            int i2 = stats[INFO2];
            int i3 = stats[INFO3];

            // Non-negative statuses mean an ordering was produced.
            if (stats[STATUS] >= 0)
            {
                PRINTF("%s: OK.  ", method);
            }
            else
            {
                PRINTF("%s: ERROR.  ", method);
            }

            int status = stats[STATUS];
            if (status == COLAMD_OK_BUT_JUMBLED || status == COLAMD_OK)
            {
                if (status == COLAMD_OK_BUT_JUMBLED)
                {
                    PRINTF("Matrix has unsorted or duplicate row indices.\n");
                    PRINTF("%s: number of duplicate or out-of-order row indices: %d\n", method, i3);
                    // INDEX leaves indices unchanged, so they print zero-based.
                    PRINTF("%s: last seen duplicate or out-of-order row index:   %d\n", method, INDEX(i2));
                    PRINTF("%s: last seen in column:                             %d", method, INDEX(i1));
                }
                PRINTF("\n");
                PRINTF("%s: number of dense or empty rows ignored:           %d\n", method, stats[DENSE_ROW]);
                PRINTF("%s: number of dense or empty columns ignored:        %d\n", method, stats[DENSE_COL]);
                PRINTF("%s: number of garbage collections performed:         %d\n", method, stats[DEFRAG_COUNT]);
                return;
            }

            switch (status)
            {
                case COLAMD_ERROR_A_not_present:
                    PRINTF("Array A (row indices of matrix) not present.\n");
                    break;
                case COLAMD_ERROR_p_not_present:
                    PRINTF("Array p (column pointers for matrix) not present.\n");
                    break;
                case COLAMD_ERROR_nrow_negative:
                    PRINTF("Invalid number of rows (%d).\n", i1);
                    break;
                case COLAMD_ERROR_ncol_negative:
                    PRINTF("Invalid number of columns (%d).\n", i1);
                    break;
                case COLAMD_ERROR_nnz_negative:
                    PRINTF("Invalid number of nonzero entries (%d).\n", i1);
                    break;
                case COLAMD_ERROR_p0_nonzero:
                    PRINTF("Invalid column pointer, p [0] = %d, must be zero.\n", i1);
                    break;
                case COLAMD_ERROR_A_too_small:
                    PRINTF("Array A too small.\n");
                    PRINTF("        Need Alen >= %d, but given only Alen = %d.\n", i1, i2);
                    break;
                case COLAMD_ERROR_col_length_negative:
                    PRINTF("Column %d has a negative number of nonzero entries (%d).\n", INDEX(i1), i2);
                    break;
                case COLAMD_ERROR_row_index_out_of_bounds:
                    PRINTF("Row index (row %d) out of bounds (%d to %d) in column %d.\n", INDEX(i2), INDEX(0), INDEX(i3 - 1), INDEX(i1));
                    break;
                case COLAMD_ERROR_out_of_memory:
                    PRINTF("Out of memory.\n");
                    break;
                case COLAMD_ERROR_internal_error:
                    PRINTF("Internal error! Please contact authors (support@mail.example).\n");
                    break;
            }
        }
    }
}
