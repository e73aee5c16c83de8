/* Stand-in for the AR camera's native library QCARWrapper: it answers the init error code, 0 unless a run sets another. */
static int s_initErrorCode = 0;

int getInitErrorCode(void)
{
	return s_initErrorCode;
}

void setInitErrorCode(int code)
{
	s_initErrorCode = code;
}
