/* Stand-in for Windows' iphlpapi.dll on Linux: SendARP fills in the hardware address of this
 * host's interface that holds the given IPv4 address (read from /sys/class/net). */
#include <ifaddrs.h>
#include <netinet/in.h>
#include <stdio.h>
#include <string.h>

int SendARP(int destIP, int srcIP, unsigned char *mac, int *len)
{
	struct ifaddrs *ifs, *i;
	int found = 0;
	(void)srcIP;
	if (getifaddrs(&ifs) != 0)
		return 1;
	for (i = ifs; i && !found; i = i->ifa_next) {
		char path[300];
		FILE *f;
		unsigned int b[6];
		if (!i->ifa_addr || i->ifa_addr->sa_family != AF_INET
			|| ((struct sockaddr_in *)i->ifa_addr)->sin_addr.s_addr != (unsigned int)destIP)
			continue;
		snprintf(path, sizeof path, "/sys/class/net/%s/address", i->ifa_name);
		if ((f = fopen(path, "r")) == NULL)
			continue;
		if (fscanf(f, "%x:%x:%x:%x:%x:%x", &b[0], &b[1], &b[2], &b[3], &b[4], &b[5]) == 6 && *len >= 6) {
			for (int k = 0; k < 6; k++)
				mac[k] = (unsigned char)b[k];
			*len = 6;
			found = 1;
		}
		fclose(f);
	}
	freeifaddrs(ifs);
	return found ? 0 : 67; /* ERROR_BAD_NET_NAME */
}
